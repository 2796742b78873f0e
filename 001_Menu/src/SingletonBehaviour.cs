using UnityEngine;

/// <summary>
/// Base of the scene singletons. Instance is set when the object wakes and cleared when it is
/// destroyed; a subclass whose own Awake hides this one is still found in the scene. The singleton
/// does not create itself.
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _Instance;

    public static T Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<T>();
            }

            return _Instance;
        }
    }

    protected virtual void Awake()
    {
        _Instance = this as T;
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDestroy()
    {
        if (_Instance == this)
        {
            _Instance = null;
        }
    }
}
