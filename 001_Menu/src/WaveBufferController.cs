/*
 * Singleton that captures its MeshRenderer's shared material in Awake and exposes it to
 * WaterController as the source of wave textures and settings.
 */
using UnityEngine;

public class WaveBufferController : SingletonBehaviour<WaveBufferController>
{
    private Material _Material;
    private MeshRenderer _MeshRenderer;
    public Material WaveBufferMaterial
    {
        get { return _Material; }
    }

    protected override void Awake()
    {
        base.Awake();
        _MeshRenderer = GetComponent<MeshRenderer>();
        _Material = _MeshRenderer.sharedMaterial;
    }
}
