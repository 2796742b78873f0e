// Stand-in for the Unity engine's API: GameObject, a named, activatable holder of components in a scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _Components = new List<Component>();
        [NonSerialized] internal Transform _Transform;
        [NonSerialized] internal bool _ActiveSelf = true;
        // A prefab loaded from Resources: a template that Instantiate copies; it gets no life cycle.
        [NonSerialized] internal bool _IsAsset;
        // The scene of a root object; children belong to their root's scene.
        [NonSerialized] internal int _SceneHandle;
        [NonSerialized] private string _Tag = "Untagged";
        [NonSerialized] private int _Layer;

        public GameObject(string name) : this(name, false, null)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false, components)
        {
        }

        internal GameObject(string name, bool asset, Type[] components)
        {
            this.name = name;
            _IsAsset = asset;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            _Transform = rect ? new RectTransform() : new Transform();
            _Transform._GameObject = this;
            _Components.Add(_Transform);
            if (!asset)
                Runtime.RegisterGameObject(this);
            if (components != null)
                foreach (Type t in components)
                    if (t != typeof(Transform) && t != typeof(RectTransform))
                        AddComponent(t);
        }

        public Transform transform => _Transform;
        public GameObject gameObject => this;

        public string tag
        {
            get => _Tag;
            // This stub stores any string, while Unity reports an error for a tag that is not
            // defined in the Tag Manager.
            set => _Tag = value;
        }

        public int layer
        {
            get => _Layer;
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                _Layer = value;
            }
        }

        public bool activeSelf => _ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (_IsAsset)
                    return false;
                for (Transform t = _Transform; t != null; t = t._Parent)
                    if (!t._GameObject._ActiveSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_ActiveSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            _ActiveSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
                Runtime.HierarchyActiveChanged(this, isActive);
        }

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Runtime.AddComponent(this, componentType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in _Components)
                if (!c._Destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> results = new List<T>();
            GetComponents(results);
            return results.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in _Components)
                if (!c._Destroyed && c is T t)
                    results.Add(t);
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        // The object called on is searched whatever its state; below it, inactive children only
        // with includeInactive.
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component found = GetComponent(type);
            if (found != null)
                return found;
            foreach (Transform child in _Transform._Children)
            {
                if (!includeInactive && !child._GameObject._ActiveSelf)
                    continue;
                found = child._GameObject.GetComponentInChildren(type, includeInactive);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> results = new List<T>();
            GetComponentsInChildren(includeInactive, results);
            return results.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, includeInactive, results);
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> results)
        {
            foreach (Component c in go._Components)
                if (!c._Destroyed && c is T t)
                    results.Add(t);
            foreach (Transform child in go._Transform._Children)
                if (includeInactive || child._GameObject._ActiveSelf)
                    CollectInChildren(child._GameObject, includeInactive, results);
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = _Transform; t != null; t = t._Parent)
            {
                if (!_IsAsset && !t._GameObject.activeInHierarchy)
                    continue;
                Component found = t._GameObject.GetComponent(type);
                if (found != null)
                    return found;
            }
            return null;
        }

        #endregion
    }
}
