using UnityEngine;

/// <summary>
/// The hangar lights below this object. The chest scene turns them off while it shows.
/// </summary>
public class MenuLightingController : SingletonBehaviour<MenuLightingController>
{
    public void EnableLighting()
    {
        SetLighting(true);
    }

    public void DisableLighting()
    {
        SetLighting(false);
    }

    private void SetLighting(bool value)
    {
        foreach (Light light in GetComponentsInChildren<Light>(true))
        {
            light.enabled = value;
        }
    }
}
