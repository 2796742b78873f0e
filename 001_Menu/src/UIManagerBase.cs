/*
 * Singleton base for UI managers built from panels. The panels are the direct children that carry
 * a CanvasGroup; RefreshPanels collects them, and GetPanel finds them by GameObject name.
 * SetCurrentPanel hands transitions to the subclass's coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;      // ReSharper disable once RedundantUsingDirective

// ReSharper disable once CheckNamespace
public abstract class UIManagerBase<T> : SingletonBehaviour<T> where T : MonoBehaviour
{
    #region Fields

    public float TransitionTime = 0.25f;

    // ReSharper disable once MergeConditionalExpression
    [PublicAPI] public List<CanvasGroup> Panels { get; protected set; }

    // ReSharper disable once MergeConditionalExpression
    // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
    public CanvasGroup CurrentPanel { get; protected set; }

    /// <summary>
    /// True once the singleton instance exists.
    /// </summary>
    [PublicAPI] public static bool Initialized => Instance != null;

    #endregion

    #region Methods

    protected virtual void Start()
    {
        WindowsManager.Create();
    }

    protected virtual void OnValidate()
    {
    }

    [PublicAPI]
    public CanvasGroup GetPanel(string name)
    {
        // Returns the first match, or null if none is found; Panels must already be filled by
        // RefreshPanels.
        return Panels.FirstOrDefault(a => a.name == name);
    }

    public void SetCurrentPanel(string newPanelName, string requiredPanelName = null, Action<float> customAction = null)
    {
        // A null requiredPanelName resolves to a null panel, which means the switch does not wait.
        SetCurrentPanel(GetPanel(newPanelName), GetPanel(requiredPanelName), customAction);
    }

    public void SetCurrentPanel(CanvasGroup newPanel, CanvasGroup requiredPanel = null, Action<float> customAction = null)
    {
        // Nothing happens if the target is missing, is already current, or if CurrentPanel is
        // null, as it is before setup and during a transition.
        if (newPanel != null && CurrentPanel != newPanel && CurrentPanel != null)
            StartCoroutine(SetCurrentPanelTask(newPanel, requiredPanel, customAction));
    }

    [PublicAPI]
    public void RefreshPanels(bool force = false)
    {
        // The list is built once and then cached; children added or removed later are seen only
        // with force set to true.
        if (Panels == null || force)
        {
            Panels = new List<CanvasGroup>();

            for (int i = 0; i < transform.childCount; i++)
            {
                CanvasGroup canvasGroup = transform.GetChild(i).GetComponent<CanvasGroup>();

                if (canvasGroup != null)
                    Panels.Add(canvasGroup);
            }
        }
    }

    public static void SetPanelVisibility(CanvasGroup panel, bool value)
    {
        panel.gameObject.SetActive(value);
        panel.blocksRaycasts = value;
        panel.alpha = value ? 1 : 0;
        // The anchored position is reset on every call, whether the panel is being shown or
        // hidden.
        panel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    [PublicAPI]
    public void SetPanelVisibility(string name, bool value)
    {
        SetPanelVisibility(GetPanel(name), value);
    }

    protected abstract IEnumerator SetCurrentPanelTask(CanvasGroup newPanel, CanvasGroup requiredPanel, Action<float> customAction);

    #endregion
}
