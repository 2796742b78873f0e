/*
 * Swaps, restores, hides and shows the materials of a ship's renderers. It covers the renderers
 * under the ShipView and those under the second child of its parent. Renderers and their distinct
 * original materials are gathered on first use and cached. Each renderer maps to an index into the
 * original material list, so a replacement list built in the same order is applied by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShipViewRenderController
{
    private const string MainShipShader = "Ship/Body";
    private const string EmptyShader = "Common/Empty";

    private List<Renderer> _ShipRenderers;
    private Dictionary<Renderer, int> _MaterialsMap;

    private List<Material> _OriginalMaterials;

    public ShipView Owner { get; private set; }
    public List<Material> ReplacedMaterials { get; private set; }

    public ShipViewRenderController(ShipView owner)
    {
        Owner = owner;
    }

    /// <summary>
    /// Every call builds fresh material copies and exposes them through ReplacedMaterials. The
    /// postprocessor runs only on copies whose source uses Ship/Body.
    /// </summary>
    public void ReplaceShipMaterials(string shaderName, Action<Material> materialPostprocessor = null)
    {
        GatherShipRenderers();

        Shader shader = Shader.Find(shaderName);

        ReplacedMaterials = _OriginalMaterials.Select(a => CreateMaterial(a, shader, materialPostprocessor)).ToList();
        _ShipRenderers.ForEach(a => { a.sharedMaterial = ReplacedMaterials[_MaterialsMap[a]]; });
    }

    /// <summary>
    /// Uses the cached originals, so it works whether or not a replacement was made.
    /// </summary>
    public void RestoreShipMaterials()
    {
        GatherShipRenderers();
        _ShipRenderers.ForEach(a => { a.sharedMaterial = _OriginalMaterials[_MaterialsMap[a]]; });
    }

    public void DisableShipRenderers()
    {
        GatherShipRenderers();
        _ShipRenderers.ForEach(a => { a.enabled = false; });
    }

    public void EnableShipRenderers()
    {
        GatherShipRenderers();
        _ShipRenderers.ForEach(a => { a.enabled = true; });
    }

    private Material CreateMaterial(Material source, Shader shader, Action<Material> materialPostprocessor)
    {
        Material material = new Material(source);

        // Only Ship/Body materials keep their look under the new shader. Every other material
        // switches to the Common/Empty shader.
        if (source.shader.name == MainShipShader)
        {
            material.shader = shader;

            if (materialPostprocessor != null)
            {
                materialPostprocessor(material);
            }
        }
        else
        {
            material.shader = Shader.Find(EmptyShader);
        }

        return material;
    }

    private void GatherShipRenderers()
    {
        // The cache is built once, so renderers added after the first call are not covered.
        if (_ShipRenderers == null)
        {
            _ShipRenderers = new List<Renderer>();

            var shipParts = new List<Renderer>();
            var shipWeapons = new List<Renderer>();

            Transform owner = Owner.transform;
            // The second child of the view's parent is taken as the weapons root, so the parent
            // must have at least two children.
            Transform weapons = owner.parent.GetChild(1);

            owner.GetComponentsInChildren(shipParts);
            weapons.GetComponentsInChildren(shipWeapons);
            _ShipRenderers = shipParts.Concat(shipWeapons).ToList();

            // Renderers using materials A, B, A give originals [A, B] and indices 0, 1, 0.
            _OriginalMaterials = _ShipRenderers.Select(a => a.sharedMaterial).Distinct().ToList();
            _MaterialsMap = _ShipRenderers.ToDictionary(a => a, a => _OriginalMaterials.IndexOf(a.sharedMaterial));
        }
    }
}
