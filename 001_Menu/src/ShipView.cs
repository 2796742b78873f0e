/*
 * Builds a ship's visible model when the object wakes. It instantiates the chassis, deck,
 * structure and low-detail prefabs as children, then places each weapon prefab on every matching
 * weapon slot found under the parent. It then clones the low-detail mesh into a reflection copy,
 * statically batches the result and sets up a three-level LOD group. GetActiveLOD later reports
 * the drawn level by checking which marker renderer is visible. In debug builds during a game, a
 * ghost copy follows the network target pose of ships this client does not own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The negative execution order runs this component ahead of scripts with default order, so its
/// parts are spawned before theirs.
/// </summary>
[DefaultExecutionOrder(-100)]
public class ShipView : MonoBehaviour
{
    /// <summary>
    /// These fields start as prefab references and are overwritten with the spawned instances
    /// during Awake.
    /// </summary>
    [Header("Ship Parts")]
    public GameObject Chassis;
    public GameObject Deck;
    public GameObject Structure;

    [Header("Weapons")]
    public GameObject Turret;
    public GameObject TorpedoLauncher;
    public GameObject RocketLauncher;
    public GameObject Aviation;

    [Header("LOD")]
    public GameObject Lod;

    [Header("Reflection")]
    public GameObject Reflection;

    /// <summary>
    /// The ghost copy is created only in debug game builds and stays null otherwise. _LodMarkers
    /// holds one renderer per LOD level, filled by RebuildLods.
    /// </summary>
    private GameObject _PositionTarget;
    private Renderer[] _LodMarkers;

    public ShipController Owner { get; private set; }
    public ShipViewRenderController RenderController { get; private set; }
    public LODGroup LODGroup { get; private set; }

    private void Awake()
    {
        RenderController = new ShipViewRenderController(this);
        Owner = GetComponentInParent<ShipController>();
        LODGroup = GetComponent<LODGroup>();
        // SpawnParts must run first, because SpawnReflection and RebuildLods both use the spawned
        // Lod instance. RebuildLods runs after spawning so its arrays include the spawned
        // renderers.
        SpawnParts();
        SpawnWeapons();
        SpawnReflection();
        BatchView();
        RebuildLods();
        if ((Debug.isDebugBuild) && (ApplicationManager.State == ApplicationState.Game))
        {
            PreparePositionTarget();
        }
    }

    private void Update()
    {
        if ((Debug.isDebugBuild) && (ApplicationManager.State == ApplicationState.Game) && (_PositionTarget != null))
        {
            // The ghost is shown only for ships whose PhotonView belongs to another client. It is
            // placed at the network target position, with the target angle used as yaw.
            if ((Owner.PhotonView != null) && (!Owner.PhotonView.isMine))
            {
                _PositionTarget.SetActive(true);
                _PositionTarget.transform.position = Owner.NetworkController.TargetPosition;
                _PositionTarget.transform.rotation = Quaternion.Euler(0, Owner.NetworkController.TargetAngle, 0);
            }
            else
            {
                _PositionTarget.SetActive(false);
            }
        }
    }

    private void SpawnParts()
    {
        Chassis = Instantiate(Chassis, transform);
        Deck = Instantiate(Deck, transform);
        Structure = Instantiate(Structure, transform);
        Lod = Instantiate(Lod, transform);

        Chassis.name = Utils.RemoveClonePostfix(Chassis.name);
        Deck.name = Utils.RemoveClonePostfix(Deck.name);
        Structure.name = Utils.RemoveClonePostfix(Structure.name);
        Lod.name = Utils.RemoveClonePostfix(Lod.name);
    }

    private void SpawnWeapons()
    {
        var slots = new List<PrimaryWeaponSlot>();
        var weaponSlotOverrides = new List<PrimaryWeaponSlotOverride>();

        // Slots come from the parent's whole hierarchy, but overrides only from this view's own
        // hierarchy.
        transform.parent.GetComponentsInChildren(slots);
        transform.GetComponentsInChildren(weaponSlotOverrides);

        // Each slot gets the first override whose TargetSlotID equals its SlotID, or null when
        // none matches.
        slots.ForEach(_ => { _.SetSlotOverride(weaponSlotOverrides.FirstOrDefault(s => s.TargetSlotID == _.SlotID)); });

        // A weapon type with no prefab is skipped. Otherwise one instance is spawned on every slot
        // of that type.
        SpawnWeapon(Turret, WeaponType.MainGuns, slots);
        SpawnWeapon(TorpedoLauncher, WeaponType.Torpedo, slots);
        SpawnWeapon(RocketLauncher, WeaponType.Rocket, slots);
        SpawnWeapon(Aviation, WeaponType.Aviation, slots);
    }

    private static void SpawnWeapon(GameObject weaponPrefab, WeaponType weaponType, List<PrimaryWeaponSlot> weaponSlots)
    {
        if (weaponPrefab == null)
        {
            return;
        }

        foreach (var slot in weaponSlots.Where(a => a.WeaponType == weaponType))
        {
            // Each weapon is parented to its slot at the slot's pose, not to this view.
            GameObject weapon = Instantiate(weaponPrefab, slot.Position, slot.Rotation, slot.transform);

            weapon.name = Utils.RemoveClonePostfix(weapon.name);
        }
    }

    private void SpawnReflection()
    {
        // The copy is made from the spawned Lod, so the reflection uses the low-detail mesh. Its
        // material is duplicated before the shader change so the LOD copy keeps its original
        // material. Only the renderer's object is moved to the ReflectionBuffer layer.
        Reflection = Instantiate(Lod, transform);

        Renderer renderer = Reflection.GetComponentInChildren<Renderer>();
        Material material = new Material(renderer.sharedMaterial);

        Reflection.name = "ReflectionView";
        material.name = material.name + "_reflection";
        material.shader = Shader.Find("Environment/Water/Reflections/ShipReflectionSampler");
        renderer.sharedMaterial = material;
        renderer.gameObject.layer = LayerMask.NameToLayer("ReflectionBuffer");
    }

    private void BatchView()
    {
        // In a game, only this view's hierarchy is combined right away. In the menu, the parent's
        // hierarchy, including weapons under the slots, is combined after a 10 second delay. Any
        // other state skips batching.
        if (ApplicationManager.State == ApplicationState.Game)
        {
            PerformBatching(false);
        }
        else if (ApplicationManager.State == ApplicationState.Menu)
        {
            Utils.DelayedAction(this, 10f, () => { PerformBatching(true); }, false);
        }
    }

    private void PerformBatching(bool withWeapons)
    {
        if (withWeapons)
        {
            StaticBatchingUtility.Combine(transform.parent.gameObject);
        }
        else
        {
            StaticBatchingUtility.Combine(gameObject);
        }
    }

    private void PreparePositionTarget()
    {
        if (Debug.isDebugBuild)
        {
            // The ghost is instantiated without a parent, so it is left out of this view's LODs
            // and batching.
            _PositionTarget = Instantiate(Lod);
            _PositionTarget.name = "SyncPositionPreview";
            Renderer renderer = _PositionTarget.GetComponentInChildren<Renderer>();
            Material material = new Material(renderer.sharedMaterial);

            material.shader = Shader.Find("Particles/Additive");
            renderer.sharedMaterial = material;
        }
    }

    /// <summary>
    /// Level 0 is used while the ship is at least half the screen height and draws every child
    /// renderer except the Lod one. Level 1, from one tenth to one half, drops renderers whose
    /// names end in _d. Level 2 draws only the Lod renderer below one tenth and is never culled by
    /// height. At least one renderer ending in _d and one without it must exist, or First throws.
    /// </summary>
    private void RebuildLods()
    {
        Renderer[] markers = new Renderer[3];
        LODGroup group = LODGroup;
        LOD[] lODs = new LOD[3];
        var renderers = GetComponentsInChildren<Renderer>().Where(a => a.gameObject != Lod);

        lODs[0].screenRelativeTransitionHeight = 1.0f / 2f;
        lODs[0].renderers = renderers.ToArray();
        markers[0] = renderers.First(a => a.name.EndsWith("_d"));

        lODs[1].screenRelativeTransitionHeight = 1.0f / 10f;
        lODs[1].renderers = renderers.Where(a => !a.name.EndsWith("_d")).ToArray();
        markers[1] = renderers.First(a => !a.name.EndsWith("_d"));

        lODs[2].screenRelativeTransitionHeight = 0.0f;
        lODs[2].renderers = new[] { Lod.GetComponent<Renderer>() };
        markers[2] = lODs[2].renderers[0];

        group.SetLODs(lODs);
        _LodMarkers = markers;
    }

    /// <summary>
    /// Marker 1 belongs to both level 0 and level 1, so marker 0 is checked first to tell them
    /// apart. When level 1 is drawn, marker 0 is hidden and marker 1 is visible, so the result is
    /// 1. If no marker is visible, the result is 3.
    /// </summary>
    public int GetActiveLOD()
    {
        for (int i = 0; i < _LodMarkers.Length; i++)
        {
            if (_LodMarkers[i].isVisible)
            {
                return i;
            }
        }

        return _LodMarkers.Length;
    }
}
