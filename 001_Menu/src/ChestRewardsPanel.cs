/*
 * Shows a chest's rewards each time the panel is enabled. After a short delay it rebuilds one
 * ChestItemWidget per entry in Rewards and slides the container into place by animating its pivot
 * along PopAnimationCurve. It then starts each widget's own animation. Rewards must be set before
 * the object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using DraviBex.SharedLogic.Modules;
using UnityEngine;
using UnityEngine.UI;

public class ChestRewardsPanel : MonoBehaviour
{
    public AnimationCurve PopAnimationCurve;
    public float PopAnimationTime;

    public RectTransform RewardsContainer;
    public RectTransform RewardsWrapper;
    public ChestItemWidget ChestItem;

    public List<InventoryItemData> Rewards { get; set; }
    public CanvasGroup CanvasGroup { get; private set; }

    private void Awake()
    {
        CanvasGroup = GetComponent<CanvasGroup>();
        // The serialized reference is replaced here by the first child of this object.
        RewardsContainer = transform.GetChild(0) as RectTransform;
    }

    private void OnEnable()
    {
        StartCoroutine(ShowReward());
    }

    private IEnumerator ShowReward()
    {
        // This wait uses scaled time; ChestOpenController sets timeScale to 1 before this panel is
        // shown.
        yield return new WaitForSeconds(0.25f);
        var views = new List<ChestItemWidget>();
        // Destroy is deferred to the end of the frame, so old widgets disappear after the new ones
        // are added.
        Clear();
        for (int i = 0; i < Rewards.Count; i++)
        {
            var view = Instantiate(ChestItem, RewardsWrapper, false);
            view.RefreshView(Rewards[i].ItemId, Rewards[i].Count);
            views.Add(view);
        }

        Utils.DelayedAction(this, 0, () =>
        {
            views.ForEach(resp => resp.SetPosition(transform.position));
        }, true);

        var popTimeLeft = PopAnimationTime;
        while (popTimeLeft > 0f)
        {
            var t = PopAnimationCurve.Evaluate(1f - popTimeLeft / PopAnimationTime);
            // Pivot y moves from 3 to 0.5. At 3 the rect sits 2.5 of its own heights below its
            // final place, and LerpUnclamped lets curve values outside 0..1 overshoot.
            RewardsContainer.pivot = new Vector2(0.5f, Mathf.LerpUnclamped(3f, 0.5f, t));
            yield return null;
            popTimeLeft -= Time.unscaledDeltaTime;
        }

        RewardsContainer.pivot = new Vector2(0.5f, 0.5f);
        yield return new WaitForSecondsRealtime(0.15f);
        views.ForEach(resp => resp.StartAnimation());
        yield return new WaitForSecondsRealtime(0.25f);
    }

    public void Clear()
    {
        for (var i = 0; i < RewardsWrapper.childCount; i++)
            Destroy(RewardsWrapper.GetChild(i).gameObject);
    }
}
