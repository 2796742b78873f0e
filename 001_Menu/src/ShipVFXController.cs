/*
 * Finds the parent ShipController on Awake and can switch off every Renderer below this object;
 * the renderer list is cached on first use, so renderers added later are not affected.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipVFXController : MonoBehaviour
{
    public ShipController Owner { get; private set; }

    private List<Renderer> _Renderers;

    void Awake()
    {
        Owner = GetComponentInParent<ShipController>();
    }

    public void DisableRenderers()
    {
        GatherRenderers();
        _Renderers.ForEach(a => a.enabled = false);
    }

    void GatherRenderers()
    {
        if(_Renderers == null)
        {
            _Renderers = new List<Renderer>();
            GetComponentsInChildren(_Renderers);
        }
    }
}
