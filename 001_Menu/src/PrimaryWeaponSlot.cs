using UnityEngine;

/// <summary>
/// Mount point for a primary weapon. An override can replace its position and rotation at runtime.
/// </summary>
public class PrimaryWeaponSlot : MonoBehaviour
{
    #region Public Fields

    public const string WeaponPath = "Prefabs/Weapons/";
    public WeaponType WeaponType;

    [ReadOnly]
    public int SlotID = -1;

    #endregion Public Fields

    #region Public Properties

    public bool WeaponInitialized { get; private set; }

    /// <summary>
    /// Gets the rotation of the slot override if there is one, or the slot otherwise.
    /// </summary>
    public Quaternion Rotation
    {
        get
        {
            return SlotOverride == null ? transform.rotation : SlotOverride.transform.rotation;
        }
    }

    public PrimaryWeaponSlotOverride SlotOverride { get; private set; }

    /// <summary>
    /// Gets the Position of the slot override if there is one, or the slot otherwise.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            return SlotOverride == null ? transform.position : SlotOverride.transform.position;
        }
    }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Initializes the weapon in the slot.
    /// </summary>
    /// <param name="viewID">ViewID to assign to the weapon's PhotonView.</param>
    public void InitializeWeapon(int viewID)
    {
        // The first PrimaryWeapon child is used. The controller is searched for among the weapon's
        // parents by ControllerType, and the `as` cast gives null if the found component is not a
        // PrimaryWeaponController.
        PrimaryWeapon weapon = GetComponentInChildren<PrimaryWeapon>();
        weapon.AddPhotonView(viewID);
        PrimaryWeaponController controller = weapon.GetComponentInParent(weapon.ControllerType) as PrimaryWeaponController;
        controller.AddWeapon(weapon);
        WeaponInitialized = true;
    }

    /// <summary>
    /// Runtime-only method for assigning an override slot.
    /// </summary>
    /// <param name="slotOverride">Override from equipped upgrade.</param>
    public void SetSlotOverride(PrimaryWeaponSlotOverride slotOverride)
    {
        SlotOverride = slotOverride;
    }

    #endregion Public Methods

    #region Private Methods

    private void OnValidate()
    {
        // Runs in the editor. Reordering the slots changes their IDs, and with them the slots that
        // TargetSlotID values point to.
        SlotID = transform.GetSiblingIndex();
    }

    #endregion Private Methods
}
