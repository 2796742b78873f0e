// Stand-in for the Unity engine's API: Transform, the position, rotation, scale and place in the hierarchy of a GameObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _Parent;
        [NonSerialized] internal readonly List<Transform> _Children = new List<Transform>();
        [NonSerialized] internal Vector3 _LocalPosition = Vector3.zero;
        [NonSerialized] internal Quaternion _LocalRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 _LocalScale = Vector3.one;

        internal Transform()
        {
        }

        #region Local and world values

        public Vector3 localPosition
        {
            get => _LocalPosition;
            set => _LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => _LocalRotation;
            set => _LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => _LocalScale;
            set => _LocalScale = value;
        }

        public Vector3 localEulerAngles
        {
            get => _LocalRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => _Parent == null ? _LocalPosition : _Parent.TransformPoint(_LocalPosition);
            set => localPosition = _Parent == null ? value : _Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _Parent == null ? _LocalRotation : _Parent.rotation * _LocalRotation;
            set => localRotation = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * value;
        }

        public Vector3 lossyScale => _Parent == null ? _LocalScale : Vector3.Scale(_Parent.lossyScale, _LocalScale);

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(_LocalPosition, _LocalRotation, _LocalScale);
                return _Parent == null ? local : _Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        #endregion

        #region Space conversions

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = _LocalPosition + _LocalRotation * Vector3.Scale(_LocalScale, position);
            return _Parent == null ? p : _Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = _Parent == null ? position : _Parent.InverseTransformPoint(position);
            return Vector3.Scale(InverseScale(_LocalScale), Quaternion.Inverse(_LocalRotation) * (p - _LocalPosition));
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 v = _Parent == null ? vector : _Parent.InverseTransformVector(vector);
            return Vector3.Scale(InverseScale(_LocalScale), Quaternion.Inverse(_LocalRotation) * v);
        }

        static Vector3 InverseScale(Vector3 s) => new Vector3(s.x != 0f ? 1f / s.x : 0f, s.y != 0f ? 1f / s.y : 0f, s.z != 0f ? 1f / s.z : 0f);

        #endregion

        #region Movement

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = _LocalRotation * Quaternion.AngleAxis(angle, axis);
        }

        /// <summary>Euler angles in degrees, about the local axes.</summary>
        public void Rotate(Vector3 eulers)
        {
            localRotation = _LocalRotation * Quaternion.Euler(eulers);
        }

        #endregion

        #region Hierarchy

        public Transform parent
        {
            get => _Parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._Parent != null)
                    t = t._Parent;
                return t;
            }
        }

        public int childCount => _Children.Count;

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, not the
        /// "Transform child out of bounds" UnityException that Unity throws.
        /// </summary>
        public Transform GetChild(int index) => _Children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _Parent)
                return;
            for (Transform t = parent; t != null; t = t._Parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot set the parent of " + name + " to one of its own children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = _GameObject.activeInHierarchy;
            int oldScene = root._GameObject._SceneHandle;

            _Parent?._Children.Remove(this);
            _Parent = parent;
            if (parent != null)
                parent._Children.Add(this);
            else
                _GameObject._SceneHandle = oldScene;

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                localScale = Vector3.Scale(worldScale, InverseScale(parentScale));
            }
            bool isActive = _GameObject.activeInHierarchy;
            if (wasActive != isActive)
                Runtime.HierarchyActiveChanged(_GameObject, isActive);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t._Parent)
                if (t == parent)
                    return true;
            return false;
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex() => _Parent == null ? Runtime.RootSiblingIndex(this) : _Parent._Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub, and so does SetAsLastSibling on a
            // root; Unity reorders root objects within their scene.
            if (_Parent == null)
                return;
            List<Transform> siblings = _Parent._Children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator() => _Children.ToArray().GetEnumerator();

        #endregion
    }
}
