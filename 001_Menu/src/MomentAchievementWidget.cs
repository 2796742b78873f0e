/*
 * Pops up short-lived badges for achievements the local player has just earned. Each frame it
 * moves the battle stats' LastAddedAchievements into entries kept per type. While a badge is
 * visible, new awards add to its count and restart its lifetime. When the lifetime ends, the badge
 * hides, its count resets, and AllAchievementWidget refreshes the lasting total for that type.
 */
using System.Collections.Generic;
using UnityEngine;
using U = UnityEngine;

public class MomentAchievementWidget : SingletonBehaviour<MomentAchievementWidget>
{
    public float WidgetLifeTime = 1f;

    private readonly Dictionary<AchievementType, AchievementWidgetInfo> _WidgetInfos = new Dictionary<AchievementType, AchievementWidgetInfo>();

    private void AddAchievement(AchievementType type, int count)
    {
        if (count <= 0)
            return;
        AchievementWidgetInfo item = null;
        // A widget is created once per type, on first need, and reused for later pops.
        if (_WidgetInfos.ContainsKey(type))
        {
            item = _WidgetInfos[type];
        }
        else
        {
            item = new AchievementWidgetInfo();
            GameObject widget = Caches.AchievementsBattle.Get(type);
            GameObject instance = U.Object.Instantiate(widget, transform);
            instance.name = type.ToString();
            item.Widget = instance.transform;
            _WidgetInfos.Add(type, item);
        }

        // A count of zero means the badge is hidden. It is shown again, moved last among its
        // siblings so it draws above them, and its animator is played again.
        if (item.Count <= 0)
        {
            item.Widget.gameObject.SetActive(true);
            item.Widget.SetSiblingIndex(transform.childCount);
            item.Widget.GetComponent<U.Animator>().Play(0);
        }

        // Counts add up while the badge is visible: two awards of one type within the lifetime
        // show "x2", and each award restarts the timer.
        item.Count += count;
        item.TimeLeft = WidgetLifeTime;

        U.UI.Text label = System.Array.Find(item.Widget.GetComponentsInChildren<U.UI.Text>(), x => x.name == "TEXT_number");
        if (label != null)
            label.text = "x" + item.Count;
    }

    private void Update()
    {
        if (PlayerController.LocalPlayer == null)
            return;

        var battleStats = PlayerController.LocalPlayer.BattleStats;
        // In debug builds only, the K and L keys add test achievements.
        if (U.Debug.isDebugBuild && battleStats != null && U.Input.GetKeyDown(U.KeyCode.K))
        {
            PlayerController.LocalPlayer.BattleStats.AddAchievement(AchievementType.AssistCapturePoint);
        }
        if (U.Debug.isDebugBuild && battleStats != null && U.Input.GetKeyDown(U.KeyCode.L))
        {
            PlayerController.LocalPlayer.BattleStats.AddAchievement(AchievementType.TurretHit);
        }

        if (battleStats != null && !battleStats.LastAddedAchievements.IsNullOrEmpty())
        {

            foreach (var item in battleStats.LastAddedAchievements)
            {
                if (item.Value > 0)
                {
                    AddAchievement(item.Key, item.Value);
                }
            }
            // Cleared after reading so each batch pops only once.
            battleStats.LastAddedAchievements.Clear();
        }

        foreach (var item in _WidgetInfos)
        {
            if (item.Value.Count <= 0)
                continue;

            AchievementWidgetInfo info = item.Value;

            if (info.TimeLeft <= 0f)
            {
                // A zero count both hides the badge and sends the next award through the reshow
                // path. This loop skips the badge from then on.
                info.Count = 0;
                info.Widget.gameObject.SetActive(false);
                SingletonBehaviour<AllAchievementWidget>.Instance.Refresh(item.Key);
            }

            info.TimeLeft -= U.Time.deltaTime;
        }
    }

    private class AchievementWidgetInfo
    {
        public float TimeLeft;
        public int Count;
        public U.Transform Widget;
    }
}
