/*
 * Gives out material copies that differ from their original only in the shader's "_Selection"
 * float, 1 for selected and 0 for deselected. Selected and deselected copies are cached per
 * original, so repeated calls return the same instance and renderers share it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class UpgradeSelectionMaterialUtility
{
    /// <summary>
    /// Keyed by the original material, so two renderers with the same original receive the same
    /// copy.
    /// </summary>
    private static Dictionary<Material, Material> _SelectedMaterialsMap = new Dictionary<Material, Material>();
    private static Dictionary<Material, Material> _DeselectedMaterialsMap = new Dictionary<Material, Material>();

    public static Material GetMaterial(Material original, bool selected)
    {
        if (selected)
            return GetSelectedMaterial(original);

        return GetDeselectedMaterial(original);
    }

    public static Material GetSelectedMaterial(Material original)
    {
        if(!_SelectedMaterialsMap.ContainsKey(original))
        {
            _SelectedMaterialsMap.Add(original, GenerateMaterial(original, true));
        }

        return _SelectedMaterialsMap[original];
    }

    public static Material GetDeselectedMaterial(Material original)
    {
        if (!_DeselectedMaterialsMap.ContainsKey(original))
        {
            _DeselectedMaterialsMap.Add(original, GenerateMaterial(original, false));
        }

        return _DeselectedMaterialsMap[original];
    }

    /// <summary>
    /// Unlike the getters above, each call returns a new, uncached deselected copy.
    /// </summary>
    public static Material GenerateTransitionMaterial(Material original)
    {
        return GenerateMaterial(original, false);
    }

    private static Material GenerateMaterial(Material original, bool selected)
    {
        // The Material copy constructor takes over the original's shader and properties before
        // "_Selection" is set.
        var result = new Material(original);
        result.SetFloat("_Selection", selected == true ? 1.0f : 0.0f);
        return result;
    }
}
