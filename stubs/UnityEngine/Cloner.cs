// Stand-in for the Unity engine's API: Instantiate. A GameObject is copied with its children and components; serialized
// field values are copied (nested [Serializable] data and lists by value) and references inside the copied hierarchy point
// at the copies, while references to other objects are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3 Position, Quaternion Rotation)? placement)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object copy = (Object)SerializedFields.NewInstance(original.GetType());
                copy.name = original.name + "(Clone)";
                CopyFields(original, copy, map, 0);
                SerializedFields.AfterDeserialize(copy);
                if (copy is ScriptableObject)
                {
                    Runtime.Call(copy, "Awake");
                    Runtime.Call(copy, "OnEnable");
                }
                return copy;
            }

            GameObject root = CopyHierarchy(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component from && !(pair.Key is Transform))
                {
                    Component to = (Component)pair.Value;
                    CopyFields(from, to, map, 0);
                    if (from is Behaviour b)
                        ((Behaviour)to)._Enabled = b._Enabled;
                }
            }
            foreach (object copy in map.Values)
                if (copy is Component)
                    SerializedFields.AfterDeserialize(copy);

            // The copy becomes a scene object, placed as asked, and then wakes if it is active.
            Transform t = root._Transform;
            Vector3 worldPosition = source._Transform.position;
            Quaternion worldRotation = source._Transform.rotation;
            foreach (object copy in map.Values)
            {
                if (copy is GameObject go)
                {
                    go._IsAsset = false;
                    Runtime.RegisterGameObject(go);
                }
                else if (copy is MonoBehaviour mb)
                {
                    Runtime.RegisterBehaviour(mb);
                }
            }
            if (parent != null)
            {
                t._Parent = parent;
                parent._Children.Add(t);
            }
            if (placement.HasValue)
            {
                t.position = placement.Value.Position;
                t.rotation = placement.Value.Rotation;
            }
            else if (parent == null || worldPositionStays)
            {
                t.position = worldPosition;
                t.rotation = worldRotation;
            }
            if (root.activeInHierarchy)
                Runtime.HierarchyActiveChanged(root, true);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            Type[] transformType = source._Transform is RectTransform ? new[] { typeof(RectTransform) } : null;
            GameObject go = new GameObject(source.name, true, transformType);
            go._ActiveSelf = source._ActiveSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            go.hideFlags = source.hideFlags;
            map[source] = go;
            map[source._Transform] = go._Transform;
            CopyTransform(source._Transform, go._Transform);
            if (parent != null)
            {
                go._Transform._Parent = parent;
                parent._Children.Add(go._Transform);
            }
            foreach (Component c in source._Components)
            {
                if (c is Transform || c._Destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._GameObject = go;
                go._Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source._Transform._Children)
                CopyHierarchy(child._GameObject, go._Transform, map);
            return go;
        }

        static void CopyTransform(Transform from, Transform to)
        {
            to._LocalPosition = from._LocalPosition;
            to._LocalRotation = from._LocalRotation;
            to._LocalScale = from._LocalScale;
            if (from is RectTransform rf && to is RectTransform rt)
                rt.CopyLayout(rf);
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Of(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out object copy) ? copy : o;
            Type type = value.GetType();
            if (SerializedFields.IsPlain(type))
                return value;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                return result;
            }
            if (value is IList list && SerializedFields.ElementType(type) != null)
            {
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                    result.Add(CopyValue(item, map, depth));
                return result;
            }
            if (depth >= MaxDepth || !SerializedFields.IsSerializable(type))
                return type.IsValueType ? value : null;
            object nested = type.IsValueType ? value : SerializedFields.NewInstance(type);
            CopyFields(value, nested, map, depth + 1);
            SerializedFields.AfterDeserialize(nested);
            return nested;
        }
    }
}
