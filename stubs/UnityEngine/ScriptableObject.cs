// Stand-in for the Unity engine's API: ScriptableObject, a data asset (loaded by Resources from JSON) or a runtime instance.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Runtime.Call(so, "Awake");
            Runtime.Call(so, "OnEnable");
            return so;
        }
    }
}
