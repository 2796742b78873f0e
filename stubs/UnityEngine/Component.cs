// Stand-in for the Unity engine's API: Component and Behaviour, the parts of a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject _GameObject;

        public GameObject gameObject => _GameObject;
        public Transform transform => _GameObject?._Transform;

        public override string name
        {
            get => _GameObject != null ? _GameObject.name : base.name;
            set
            {
                if (_GameObject != null)
                    _GameObject.name = value;
                else
                    base.name = value;
            }
        }

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => gameObject.GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObject.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public Component GetComponentInParent(Type t) => gameObject.GetComponentInParent(t);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool _Enabled = true;

        public bool enabled
        {
            get => _Enabled;
            set
            {
                if (_Enabled == value)
                    return;
                _Enabled = value;
                Runtime.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => _Enabled && _GameObject != null && !_GameObject._IsAsset && _GameObject.activeInHierarchy;
    }
}
