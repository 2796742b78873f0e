// Stand-in for the Unity engine's API: Transform, the position, rotation, scale and place in the hierarchy of a GameObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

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

        public bool hasChanged { get; set; }

        #region Local and world values

        public Vector3 localPosition
        {
            get => _LocalPosition;
            set
            {
                _LocalPosition = value;
                hasChanged = true;
            }
        }

        public Quaternion localRotation
        {
            get => _LocalRotation;
            set
            {
                _LocalRotation = value;
                hasChanged = true;
            }
        }

        public Vector3 localScale
        {
            get => _LocalScale;
            set
            {
                _LocalScale = value;
                hasChanged = true;
            }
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

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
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

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        #endregion

        #region Space conversions

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = _LocalPosition + _LocalRotation * Vector3.Scale(_LocalScale, position);
            return _Parent == null ? p : _Parent.TransformPoint(p);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = _Parent == null ? position : _Parent.InverseTransformPoint(position);
            return Vector3.Scale(InverseScale(_LocalScale), Quaternion.Inverse(_LocalRotation) * (p - _LocalPosition));
        }

        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
        public Vector3 InverseTransformDirection(float x, float y, float z) => InverseTransformDirection(new Vector3(x, y, z));

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 v = _LocalRotation * Vector3.Scale(_LocalScale, vector);
            return _Parent == null ? v : _Parent.TransformVector(v);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            Vector3 v = _Parent == null ? vector : _Parent.InverseTransformVector(vector);
            return Vector3.Scale(InverseScale(_LocalScale), Quaternion.Inverse(_LocalRotation) * v);
        }

        static Vector3 InverseScale(Vector3 s) => new Vector3(s.x != 0f ? 1f / s.x : 0f, s.y != 0f ? 1f / s.y : 0f, s.z != 0f ? 1f / s.z : 0f);

        #endregion

        #region Movement

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World)
                position += translation;
            else
                position += TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Translate(Vector3 translation, Transform relativeTo)
        {
            if (relativeTo != null)
                position += relativeTo.TransformDirection(translation);
            else
                position += translation;
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
                localRotation = _LocalRotation * q;
            else
                rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
                localRotation = _LocalRotation * Quaternion.AngleAxis(angle, axis);
            else
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0f)
                rotation = Quaternion.LookRotation(dir, worldUp);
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
            hasChanged = true;
            bool isActive = _GameObject.activeInHierarchy;
            if (wasActive != isActive)
                Runtime.HierarchyActiveChanged(_GameObject, isActive);
        }

        public void DetachChildren()
        {
            foreach (Transform child in _Children.ToArray())
                child.SetParent(null, true);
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

        [Obsolete("FindChild has been deprecated. Use Find instead (UnityUpgradable) -> Find([mscorlib] System.String)", false)]
        public Transform FindChild(string n) => Find(n);

        public int GetSiblingIndex() => _Parent == null ? Runtime.RootSiblingIndex(this) : _Parent._Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (_Parent == null)
                return;
            List<Transform> siblings = _Parent._Children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator() => _Children.ToArray().GetEnumerator();

        #endregion
    }
}
