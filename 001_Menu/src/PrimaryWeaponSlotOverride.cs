using UnityEngine;

/// <summary>
/// TargetSlotID refers to PrimaryWeaponSlot.SlotID, which is that slot's sibling index.
/// </summary>
public class PrimaryWeaponSlotOverride : MonoBehaviour
{
    #region Public Fields

    /// <summary>
    /// The ID of the slot that this is an override of.
    /// </summary>
    public int TargetSlotID = -1;

    #endregion Public Fields
}
