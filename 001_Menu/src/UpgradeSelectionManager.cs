/*
 * Tracks which upgrade type is selected and keeps the highlight of every registered
 * UpgradeSelectionRoot in step with it. A root receives the current state as soon as it registers.
 * SetSelectedUpgradeType re-applies the selection to all roots, and ResetSelection turns every
 * root off.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeSelectionManager : SingletonBehaviour<UpgradeSelectionManager>
{
    #region Public properties

    public bool IsSomethingSelected { get; private set; }
    public UpgradeMenuType SelectedUpgradeType { get; private set; }

    #endregion

    #region Private fields

    private List<UpgradeSelectionRoot> _ActiveSelectors;

    #endregion

    #region Init

    protected override void Awake()
    {
        base.Awake();

        // The list is created in Awake, before roots register from their delayed Start.
        _ActiveSelectors = new List<UpgradeSelectionRoot>();
    }

    #endregion

    #region Register / Unregister

    public void RegisterSelectionRoot(UpgradeSelectionRoot selectionRoot)
    {
        _ActiveSelectors.Add(selectionRoot);
        RefreshSelectionRoot(selectionRoot);
    }

    public void UnregisterSelectionRoot(UpgradeSelectionRoot selectionRoot)
    {
        _ActiveSelectors.Remove(selectionRoot);
    }

    #endregion

    public void SetSelectedUpgradeType(UpgradeMenuType upgradeType)
    {
        IsSomethingSelected = true;
        SelectedUpgradeType = upgradeType;
        RefreshSelection();
    }

    private void RefreshSelection()
    {
        _ActiveSelectors.ForEach(a => RefreshSelectionRoot(a));
    }

    private void RefreshSelectionRoot(UpgradeSelectionRoot selectionRoot)
    {
        // Until a type has been set, IsSomethingSelected is false, so the default
        // SelectedUpgradeType highlights nothing.
        selectionRoot.SetSelected(IsSomethingSelected && selectionRoot.UpgradeMenuType == SelectedUpgradeType);
    }

    public void ResetSelection()
    {
        IsSomethingSelected = false;
        _ActiveSelectors.ForEach(a => a.SetSelected(false));
    }
}
