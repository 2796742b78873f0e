/*
 * Keeps one lasting badge per achievement type showing the local player's running total for the
 * battle. A badge is created the first time its count is positive, and after that only its "x"
 * counter text is updated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllAchievementWidget : SingletonBehaviour<AllAchievementWidget>
{
    private Dictionary<AchievementType, Transform> _Widgets = new Dictionary<AchievementType, Transform>();

    public void Refresh(AchievementType type)
    {
        // The dictionary indexer throws if the type is not a key yet, so callers should refresh
        // only types the stats already hold.
        Dictionary<AchievementType, int> achievements = PlayerController.LocalPlayer.BattleStats.Achievements;
        int count = achievements[type];

        if (count <= 0)
            return;

        if (!_Widgets.ContainsKey(type))
        {
            GameObject widget = Caches.AchievementsBattle.Get(type);
            GameObject instance = Instantiate(widget, transform);
            instance.name = type.ToString();
            var animator = instance.GetComponent<Animator>();
            // The animator is switched off so this copy of the cached badge does not play its
            // animation here.
            if (animator != null)
                animator.enabled = false;
            _Widgets.Add(type, instance.transform);
        }

        Text label = Array.Find(_Widgets[type].GetComponentsInChildren<Text>(), x => x.name == "TEXT_number");
        if (label != null)
            label.text = "x" + count;
    }
}
