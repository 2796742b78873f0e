// Stand-in for the Unity engine's API: Object, the base of every engine object. A destroyed object compares equal to null.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private static int _LastInstanceId;

        [NonSerialized] private readonly int _InstanceId = Interlocked.Increment(ref _LastInstanceId);
        [NonSerialized] private string _Name = "";
        [NonSerialized] internal bool _Destroyed;

        public virtual string name
        {
            get => _Name;
            set => _Name = value ?? "";
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => _InstanceId;

        public override int GetHashCode() => _InstanceId;

        public override bool Equals(object other)
        {
            if (other is Object o)
                return this == o;
            return other == null && _Destroyed;
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, (position, rotation));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, (position, rotation));

        #endregion

        #region Destroy

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            Runtime.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is ignored here, so an asset is destroyed like any other object,
        /// while Unity refuses to destroy an asset unless the argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
                return;
            Runtime.DestroyNow(obj);
        }

        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go) || go._IsAsset)
                return;
            // Only a root object can be kept across loads, as in the engine.
            go.transform.root.gameObject._SceneHandle = SceneManager.DontDestroyOnLoadHandle;
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Runtime.EnumerateLiveObjects(type, false))
                return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in Runtime.EnumerateLiveObjects(typeof(T), false))
                result.Add((T)o);
            return result.ToArray();
        }

        #endregion
    }

    [Flags]
    public enum HideFlags
    {
        /// <summary>
        /// Only HideAndDontSave is defined here, with Unity's value; Unity's other flags, such as
        /// HideInHierarchy, are absent.
        /// </summary>
        HideAndDontSave = 61
    }
}
