using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A pooled effect. GetEffect hands out an inactive instance of the prefab of that name, Play
/// enables it and runs PlayTask, and the effect disables itself when done, which frees it for the
/// next request. Instances live under PoolHost, so they go with the level scene.
/// </summary>
public abstract class VisualEffect : MonoBehaviour
{
    public const string EffectsPath = "Prefabs/Effects/";

    private static readonly Dictionary<string, List<VisualEffect>> _Pool = new Dictionary<string, List<VisualEffect>>();

    /// <summary>
    /// The instance is still inactive, so the caller sets its target and pose before Play.
    /// </summary>
    public static T GetEffect<T>(string name) where T : VisualEffect
    {
        List<VisualEffect> instances;
        VisualEffect result = _Pool.TryGetValue(name, out instances) ? instances.FirstOrDefault(a => !a.gameObject.activeSelf) : null;
        if (result == null)
        {
            result = AddInstance(name, Resources.Load<VisualEffect>(EffectsPath + name));
        }
        return (T)result;
    }

    /// <summary>
    /// Drops the previous level's instances, which went with its scene, and makes one instance of
    /// every effect so the first hits of the match do not wait for loading.
    /// </summary>
    public static void PrewarmSystem()
    {
        _Pool.Clear();
        foreach (VisualEffect template in Resources.LoadAll<VisualEffect>(EffectsPath))
        {
            AddInstance(template.name, template);
        }
    }

    private static VisualEffect AddInstance(string name, VisualEffect template)
    {
        List<VisualEffect> instances;
        if (!_Pool.TryGetValue(name, out instances))
        {
            instances = new List<VisualEffect>();
            _Pool.Add(name, instances);
        }

        VisualEffect result = Instantiate(template);
        result.transform.SetParent(PoolHost.Instance.transform);
        result.gameObject.SetActive(false);
        instances.Add(result);
        return result;
    }

    public void Play()
    {
        gameObject.SetActive(true);
        StartCoroutine(PlayTask());
    }

    /// <summary>
    /// Ends by deactivating the effect, unless the effect lasts as long as the level.
    /// </summary>
    protected abstract IEnumerator PlayTask();
}
