/*
 * Swaps the menu view for a chest presentation. StartChestScene clears any previous chest, turns
 * off menu lighting and blacks out ambient colors, spawns the chest prefab for an id under
 * ChestHost and gathers its Animators for OpenChest. StopChestScenes undoes this with the ambient
 * colors cached in Awake and clears the flag that MarkChestOpenable sets.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Rendering;

public class ChestSceneManager : SingletonBehaviour<ChestSceneManager>
{
    public bool CanOpenChest { get; private set; }

    public Transform ChestHost;
    private GameObject _CurrentScene;
    private List<Animator> _ChestAnimators = new List<Animator>(); 

    private Color _SkyColor;
    private Color _EquatorColor;
    private Color _GroundColor;

    protected override void Awake()
    {
        base.Awake();

        // Cached once so RestoreSceneLighting can return to the scene's own ambient colors after
        // they are set to black.
        _SkyColor = RenderSettings.ambientSkyColor;
        _EquatorColor = RenderSettings.ambientEquatorColor;
        _GroundColor = RenderSettings.ambientGroundColor;
    }

    public void MarkChestOpenable()
    {
        CanOpenChest = true;
    }

    public void StartChestScene(string chestId)
    {
        StopChestScenes();
        DisableSceneLighting();

        // Passing false keeps the prefab's local position and rotation relative to ChestHost.
        _CurrentScene = GameObject.Instantiate(Caches.ChestScenes.Get(chestId), ChestHost, false);
        _CurrentScene.SetActive(true);
        // This overload clears and refills the reused list, so OpenChest triggers only the current
        // scene's animators.
        _CurrentScene.GetComponentsInChildren(_ChestAnimators);
    }

    public void OpenChest()
    {
        _ChestAnimators.ForEach(a => { a.SetTrigger("Open"); });
    }

    public void StopChestScenes()
    {
        CanOpenChest = false;
        RestoreSceneLighting();

        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // runs.
        for (int i = 0; i < ChestHost.childCount; i++)
            Destroy(ChestHost.GetChild(i).gameObject);
    }

    void DisableSceneLighting()
    {
        MenuLightingController.Instance.DisableLighting();
        MenuCameraArm.Instance.gameObject.SetActive(false);

        RenderSettings.ambientSkyColor = Color.black;
        RenderSettings.ambientEquatorColor = Color.black;
        RenderSettings.ambientGroundColor = Color.black;
    }

    void RestoreSceneLighting()
    {
        MenuLightingController.Instance.EnableLighting();
        MenuCameraArm.Instance.gameObject.SetActive(true);

        RenderSettings.ambientSkyColor = _SkyColor;
        RenderSettings.ambientEquatorColor = _EquatorColor;
        RenderSettings.ambientGroundColor = _GroundColor;
    }
}
