/*
 * Loading-screen panel manager that starts with only FadePanel shown and switches panels by
 * cross-fading them over TransitionTime.
 */
using System.Collections;
using UnityEngine;

public class GameLoadingUIManager : UIManagerBase<GameLoadingUIManager>
{
    #region Methods

    /// <summary>
    /// Does not call base.Start, so WindowsManager.Create is not run for this manager.
    /// </summary>
    protected override void Start()
    {
        RefreshPanels();
        Panels.ForEach(a => SetPanelVisibility(a, false));
        // A child panel named FadePanel must exist, because SetPanelVisibility dereferences the
        // result.
        CanvasGroup fadePanel = GetPanel("FadePanel");
        SetPanelVisibility(fadePanel, true);
        CurrentPanel = fadePanel;
    }

    protected override IEnumerator SetCurrentPanelTask(CanvasGroup newPanel, CanvasGroup requiredPanel, System.Action<float> customAction)
    {
        // Lets a switch wait until an earlier transition has made requiredPanel current, so
        // switches can be chained.
        if (requiredPanel != null)
            yield return new WaitUntil(() => CurrentPanel == requiredPanel);

        CanvasGroup oldPanel = CurrentPanel;
        // While this is null, SetCurrentPanel ignores new requests and other tasks' WaitUntil
        // checks cannot succeed.
        CurrentPanel = null;
        newPanel.gameObject.SetActive(true);
        newPanel.blocksRaycasts = false;
        oldPanel.blocksRaycasts = false;
        float delay = TransitionTime;

        while (delay >= 0)
        {
            float t = 1 - delay / TransitionTime;
            // Smoothstep easing: a linear 0.25 becomes 0.15625, and 0.5 stays 0.5.
            t = t * t * (3 - 2 * t);
            newPanel.alpha = Mathf.Lerp(0, 1, t);
            oldPanel.alpha = Mathf.Lerp(1, 0, t);
            customAction?.Invoke(t);
            // Unscaled time keeps the fade running even when Time.timeScale is 0.
            delay -= Time.unscaledDeltaTime;
            yield return null;
        }

        // The loop may end before t reaches exactly 1, so the final state is set explicitly here.
        SetPanelVisibility(newPanel, true);
        SetPanelVisibility(oldPanel, false);
        customAction?.Invoke(1f);
        CurrentPanel = newPanel;
    }

    #endregion
}
