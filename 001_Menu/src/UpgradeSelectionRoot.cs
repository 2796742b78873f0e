/*
 * Moves every child MeshRenderer onto the "SelectionBuffer" layer and remembers each renderer's
 * starting material. It registers with UpgradeSelectionManager, which calls SetSelected to swap in
 * the cached selected or deselected copies. It unregisters when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

[DefaultExecutionOrder(100)] // Needs to run after construction time
public class UpgradeSelectionRoot : MonoBehaviour
{
    #region Editor fields

    public UpgradeMenuType UpgradeMenuType;

    #endregion

    private List<MeshRenderer> _Renderers;
    private Dictionary<MeshRenderer, Material> _OriginalMaterials;

    private void Start()
    {
        // Without a manager the component removes itself before the lists exist, so it never
        // registers and is never asked to select.
        if (SingletonBehaviour<UpgradeSelectionManager>.Instance == null)
        {
            Destroy(this);
            return;
        }

        _Renderers = new List<MeshRenderer>();
        _OriginalMaterials = new Dictionary<MeshRenderer, Material>();
        // Fills the existing list with renderers on this object and on all of its children.
        GetComponentsInChildren(_Renderers);

        _Renderers.ForEach(a =>
        {
            a.gameObject.layer = LayerMask.NameToLayer("SelectionBuffer");
            // The material is recorded before any swap, so the key always stays the unmodified
            // original.
            _OriginalMaterials[a] = a.sharedMaterial;
        });

        SingletonBehaviour<UpgradeSelectionManager>.Instance.RegisterSelectionRoot(this);
    }

    private void OnDestroy()
    {
        // The manager may already be gone, for example during scene teardown, hence the check.
        if (SingletonBehaviour<UpgradeSelectionManager>.Instance != null)
            SingletonBehaviour<UpgradeSelectionManager>.Instance.UnregisterSelectionRoot(this);
    }


    public void SetSelected(bool selected)
    {
        _Renderers.ForEach(a =>
        {
            // The lookup is keyed by the renderer's original material, so each call maps the
            // material the renderer had at start.
            a.sharedMaterial = UpgradeSelectionMaterialUtility.GetMaterial(_OriginalMaterials[a], selected);
        });
    }
}
