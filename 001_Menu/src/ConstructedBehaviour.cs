/*
 * Gives a component a one-time OnConstruct step that editor validation triggers, but only until it
 * has run, because the flag is saved with the object. Reconstruct clears the flag to run the step
 * again.
 */
using UnityEngine;
//--------------------------------------------------------------------------------------------
public abstract class ConstructedBehaviour: MonoBehaviour
{
    #region Fields and properties
    /// <summary>
    /// Hidden but serialized, so the flag persists with the scene or prefab.
    /// </summary>
    [SerializeField, HideInInspector]
    private bool _Constructed = false;
    public bool Constructed { get { return _Constructed; } }
    #endregion
    //----------------------------------------------------------------------------------------
    #region Public methods
    public void Construct()
    {
        if (!_Constructed)
        {
            _Constructed = true;
            OnConstruct();
        }
    }

    public void Reconstruct()
    {
        _Constructed = false;
        Construct();
    }

    /// <summary>
    /// Subclasses that override this must call the base to keep construction running.
    /// </summary>
    protected virtual void OnValidate()
    {
        Construct();
    }
    #endregion
    //----------------------------------------------------------------------------------------
    #region Abstract methods
    protected abstract void OnConstruct();
    #endregion
}
