/*
 * Creates a new GameObject carrying component T, keeps it across scene loads, and returns the
 * component.
 */
using UnityEngine;

public static class ApplicationBehaviourConstructor {
    public static T InstantiateBehaviour<T>() {
        GameObject helper = new GameObject(typeof(T).Name, typeof(T));
        GameObject.DontDestroyOnLoad(helper);
        return helper.GetComponent<T>();
    }
}
