/*
 * Scene singleton that exposes a serialized Definitions object and a localization container.
 * Whenever Unity deserializes this component, it forwards the post-deserialize callback to
 * Definitions, including in edit mode.
 */
using DraviBex.SharedLogic;
using Tools.Localization;
using UnityEngine;

[ExecuteInEditMode]
public class DefinitionsContainer : SingletonBehaviour<DefinitionsContainer>, ISerializationCallbackReceiver
{
    [SerializeField]
    private Definitions _Definitions;

    [SerializeField]
    private LocalizationDefContainer _localizationDefContainer;

    public LocalizationDefContainer LocalizationDefContainer { get { return _localizationDefContainer; } }
    public Definitions Defs { get { return _Definitions; } }

    public void OnAfterDeserialize()
    {
        _Definitions.OnAfterDeserialize();
    }

    public void OnBeforeSerialize()
    {
    }

    /// <summary>
    /// Outside play mode the object is hidden and kept out of saved scenes.
    /// </summary>
    void Awake()
    {
        if (!Application.isPlaying)
        {
            gameObject.hideFlags = HideFlags.HideAndDontSave;
        }
    }
}
