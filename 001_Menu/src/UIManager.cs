using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Panel manager of the menu and battle scenes: one panel is current at a time, and a switch
/// crossfades from it to the new one over TransitionTime.
/// </summary>
public class UIManager : UIManagerBase<UIManager>
{
    #region Fields

    /// <summary>
    /// Shown at start, and the panel to return to when none is current.
    /// </summary>
    public string DefaultPanel = "PortPanel";

    #endregion

    #region Methods

    protected override void Awake()
    {
        base.Awake();
        // Collected here rather than in Start, since callers ask for panels as soon as Instance
        // is set.
        RefreshPanels();
    }

    /// <summary>
    /// SetCurrentPanel ignores requests while CurrentPanel is null, so the default panel is made
    /// current here.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        Panels.ForEach(a => SetPanelVisibility(a, false));
        CanvasGroup defaultPanel = GetPanel(DefaultPanel);
        SetPanelVisibility(defaultPanel, true);
        CurrentPanel = defaultPanel;
    }

    protected override IEnumerator SetCurrentPanelTask(CanvasGroup newPanel, CanvasGroup requiredPanel, Action<float> customAction)
    {
        if (requiredPanel != null)
            yield return new WaitUntil(() => CurrentPanel == requiredPanel);

        CanvasGroup oldPanel = CurrentPanel;
        // While this is null, SetCurrentPanel drops new requests until the fade finishes.
        CurrentPanel = null;
        newPanel.gameObject.SetActive(true);
        newPanel.blocksRaycasts = false;
        oldPanel.blocksRaycasts = false;
        float delay = TransitionTime;

        while (delay >= 0)
        {
            float t = 1 - delay / TransitionTime;
            t = t * t * (3 - 2 * t);
            newPanel.alpha = Mathf.Lerp(0, 1, t);
            oldPanel.alpha = Mathf.Lerp(1, 0, t);
            customAction?.Invoke(t);
            // Unscaled time keeps the fade moving when the battle has stopped time.
            delay -= Time.unscaledDeltaTime;
            yield return null;
        }

        SetPanelVisibility(newPanel, true);
        SetPanelVisibility(oldPanel, false);
        customAction?.Invoke(1f);
        CurrentPanel = newPanel;
    }

    #endregion
}
