using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     Abstract class for batch updating an array of objects
///     for better performance.
/// </summary>
/// <typeparam name="T">
///     Type of the Scheduler
/// </typeparam>
/// <typeparam name="S">
///     Type of the objects
/// </typeparam>
public abstract class Scheduler<T, S> : SingletonBehaviour<T> where T : MonoBehaviour
{
    private readonly List<S> Registry = new List<S>();

    // How many objects to update per frame
    protected virtual int ObjectsPerFrame
    {
        get { return 1; }
    }

    private void Start()
    {
        StartCoroutine(UpdateTask());
    }

    protected virtual IEnumerator UpdateTask()
    {
        while (true)
        {
            // With nothing registered, yield so the loop doesn't spin within one frame.
            if (Registry.Count < 1)
                yield return null;

            for (var i = 0; i < Registry.Count; ++i)
            {
                // Yields before each batch of ObjectsPerFrame, so at most that many update per
                // frame. For example, 3 per frame with 7 objects updates 3, 3, 1. Min keeps the
                // divisor within the registry size.
                if (i % Mathf.Min(ObjectsPerFrame, Registry.Count) == 0)
                    yield return null;

                // The registry can shrink during the yield; stop rather than index past the end.
                if (i > Registry.Count - 1)
                    break;

                UpdateObject(Registry[i]);
            }
        }
    }

    public void Register(S target)
    {
        Registry.Add(target);
    }

    public void Unregister(S target)
    {
        Registry.Remove(target);
    }
    
    // Do stuff for your objects
    protected abstract void UpdateObject(S target);
}
