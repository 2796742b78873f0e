using UnityEngine;

/// <summary>
/// Base of the scene singletons. Instance is set when the object wakes and cleared when it is
/// destroyed, so it stays null until then; the singleton does not create itself.
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
