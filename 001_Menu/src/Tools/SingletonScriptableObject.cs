using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Base of the config assets. Instance is the asset of this type, loaded from Resources by the
    /// type's name on first use.
    /// </summary>
    public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
    {
        private static T _Instance;

        public static T Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = Resources.Load<T>(typeof(T).Name);
                }

                return _Instance;
            }
        }
    }
}
