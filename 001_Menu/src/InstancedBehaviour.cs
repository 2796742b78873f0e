/*
 * Lazily creates a component of type T on a new GameObject named after T when Instance is read and
 * none exists. The reference is cleared when a component of this class is destroyed.
 */
using UnityEngine;

public class InstancedBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
    #region Fields and properties
    private static T _Instance;
    public static T Instance {
        get {
            // Unity's null check is also true for a destroyed object, so a destroyed instance gets
            // replaced.
            if (_Instance == null) {
                _Instance = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
            }
            return _Instance;
        }
        private set {
            _Instance = value;
        }
    }
    #endregion

    #region Monobehaviour callbacks
    protected virtual void OnDestroy() {
        Unregister();
    }
    #endregion

    private void Unregister() {
        Instance = null;
    }
}
