/*
 * Shows one chest reward and animates it sliding in. RefreshView replaces the hosted reward view.
 * StartAnimation moves the first child horizontally from the parent's x to this widget's own x,
 * following AnimationCurve.
 */
using U = UnityEngine;

public class ChestItemWidget : U.MonoBehaviour
{
    public U.RectTransform ItemHost;
    public RewardViewWidget RewardViewWidget;
    public U.AnimationCurve AnimationCurve;

    private string _CurrentRewardId;

    private const float AnimationTime = 0.75f;

    public void RefreshView(string rewardId, int count)
    {
        _CurrentRewardId = rewardId;
        for (int i = 0; i < ItemHost.childCount; ++i)
        {
            // Destroy takes effect at the end of the frame, so childCount and the indices stay
            // stable while this loop runs.
            Destroy(ItemHost.GetChild(i).gameObject);
        }
        RewardViewWidget widget = Instantiate(RewardViewWidget, ItemHost, false);
        widget.RefreshView(rewardId, count);
    }

    public void StartAnimation()
    {
        StartCoroutine(StartAnimationTask());
    }

    public void SetPosition(U.Vector3 position)
    {
        float y = transform.position.y;
        // Only x is taken from the argument; y stays at this widget's own height, and the
        // two-argument constructor sets z to 0.
        transform.GetChild(0).position = new U.Vector3(position.x, y);
    }
    private System.Collections.IEnumerator StartAnimationTask()
    {
        float popTimeLeft = AnimationTime;
        var targetPos = transform.position;

        var sourcePos = transform.parent.position;

        while (popTimeLeft > 0f)
        {
            float t = AnimationCurve.Evaluate(1f - popTimeLeft / AnimationTime);

            SetPosition(U.Vector3.Lerp(sourcePos,targetPos,t));

            yield return null;
            // Unscaled time keeps the 0.75 s slide running even when Time.timeScale is 0.
            popTimeLeft -= U.Time.unscaledDeltaTime;
        }
    }
}
