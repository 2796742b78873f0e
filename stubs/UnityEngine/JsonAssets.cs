// Stand-in for the Unity engine's API: reads the JSON asset files of Resources (a ScriptableObject or other asset, a
// prefab, or an array of sub-assets) into engine objects. The layout is described in README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
    internal static class JsonAssets
    {
        private static readonly string[] RectKeys = { "anchorMin", "anchorMax", "pivot", "sizeDelta", "anchoredPosition" };

        // The prefab whose references ("./path") are being read.
        private sealed class Context
        {
            public string File;
            public GameObject Root;
        }

        internal static Object[] Load(string file, string name, Type requested, Action<Object[]> registerEarly)
        {
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            }
            catch (JsonException e)
            {
                Debug.LogError("Resources: " + file + " is not valid JSON: " + e.Message);
                return new Object[0];
            }
            using (document)
            {
                JsonElement root = document.RootElement;
                List<JsonElement> elements = new List<JsonElement>();
                if (root.ValueKind == JsonValueKind.Array)
                    elements.AddRange(root.EnumerateArray());
                else
                    elements.Add(root);

                // All assets exist before any field is read, so that references between them (and to the file itself) resolve.
                List<Object> assets = new List<Object>();
                List<Action> fills = new List<Action>();
                for (int i = 0; i < elements.Count; i++)
                {
                    JsonElement e = elements[i];
                    string assetName = e.ValueKind == JsonValueKind.Object && e.TryGetProperty("name", out JsonElement n) && n.ValueKind == JsonValueKind.String
                        ? n.GetString()
                        : (i == 0 ? name : name + "_" + i);
                    Object asset = Create(file, e, assetName, requested, fills);
                    if (asset != null)
                        assets.Add(asset);
                }
                Object[] result = assets.ToArray();
                if (result.Length > 0)
                    registerEarly(result);
                foreach (Action fill in fills)
                    fill();
                foreach (Object asset in result)
                {
                    if (asset is ScriptableObject)
                    {
                        Runtime.Call(asset, "Awake");
                        Runtime.Call(asset, "OnEnable");
                    }
                }
                return result;
            }
        }

        static Object Create(string file, JsonElement e, string name, Type requested, List<Action> fills)
        {
            if (e.ValueKind != JsonValueKind.Object)
                return null;
            if (e.TryGetProperty("components", out _) || e.TryGetProperty("children", out _) || e.TryGetProperty("transform", out _))
            {
                Context context = new Context { File = file };
                GameObject go = CreateGameObject(e, name, null, context, fills);
                context.Root = go;
                return go;
            }
            Type type = null;
            if (e.TryGetProperty("$type", out JsonElement typeName))
                type = TypeResolver.Find(typeName.GetString(), typeof(Object));
            else if (!requested.IsAbstract && typeof(Object).IsAssignableFrom(requested) && !typeof(Component).IsAssignableFrom(requested) && requested != typeof(GameObject))
                type = requested;
            if (type == null)
            {
                if (e.TryGetProperty("$type", out _))
                    Debug.LogError("Resources: " + file + ": unknown type " + typeName.GetString());
                return null;
            }
            Object asset = (Object)SerializedFields.NewInstance(type);
            asset.name = name;
            JsonElement data = e.Clone();
            fills.Add(() =>
            {
                FillFields(asset, data, new Context { File = file });
                SerializedFields.AfterDeserialize(asset);
            });
            return asset;
        }

        static GameObject CreateGameObject(JsonElement e, string name, Transform parent, Context context, List<Action> fills)
        {
            JsonElement transform = default;
            bool hasTransform = e.TryGetProperty("transform", out transform) && transform.ValueKind == JsonValueKind.Object;
            bool rect = hasTransform && (Array.Exists(RectKeys, k => transform.TryGetProperty(k, out _))
                                         || (transform.TryGetProperty("type", out JsonElement tt) && tt.GetString() == "RectTransform"));
            GameObject go = new GameObject(name, true, rect ? new[] { typeof(RectTransform) } : null);
            if (e.TryGetProperty("active", out JsonElement active))
                go._ActiveSelf = active.ValueKind != JsonValueKind.False;
            if (e.TryGetProperty("tag", out JsonElement tag))
                go.tag = tag.GetString();
            if (e.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(layer.GetString()) : layer.GetInt32();
            if (parent != null)
            {
                go._Transform._Parent = parent;
                parent._Children.Add(go._Transform);
            }
            if (hasTransform)
                ReadTransform(go._Transform, transform);

            if (e.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement c in components.EnumerateArray())
                {
                    string typeName = c.TryGetProperty("type", out JsonElement t) ? t.GetString() : null;
                    Type type = TypeResolver.Find(typeName, typeof(Component));
                    if (type == null)
                    {
                        Debug.LogError("Resources: " + context.File + ": unknown component type " + typeName);
                        continue;
                    }
                    Component component = Runtime.AttachComponent(go, type);
                    if (component == null)
                        continue;
                    if (component is Behaviour behaviour && c.TryGetProperty("enabled", out JsonElement enabled))
                        behaviour._Enabled = enabled.ValueKind != JsonValueKind.False;
                    JsonElement data = c.Clone();
                    fills.Add(() =>
                    {
                        FillFields(component, data, context);
                        SerializedFields.AfterDeserialize(component);
                    });
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    string childName = child.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
                    CreateGameObject(child, childName, go._Transform, context, fills);
                }
            }
            return go;
        }

        static void ReadTransform(Transform t, JsonElement e)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "localPosition": t._LocalPosition = (Vector3)ReadValue(p.Value, typeof(Vector3), null, 0); break;
                    case "localRotation": t._LocalRotation = (Quaternion)ReadValue(p.Value, typeof(Quaternion), null, 0); break;
                    case "localEulerAngles": t._LocalRotation = Quaternion.Euler((Vector3)ReadValue(p.Value, typeof(Vector3), null, 0)); break;
                    case "localScale": t._LocalScale = (Vector3)ReadValue(p.Value, typeof(Vector3), null, 0); break;
                }
            }
            if (t is RectTransform rt)
            {
                foreach (string key in RectKeys)
                {
                    if (!e.TryGetProperty(key, out JsonElement v))
                        continue;
                    Vector2 value = (Vector2)ReadValue(v, typeof(Vector2), null, 0);
                    switch (key)
                    {
                        case "anchorMin": rt.anchorMin = value; break;
                        case "anchorMax": rt.anchorMax = value; break;
                        case "pivot": rt.pivot = value; break;
                        case "sizeDelta": rt.sizeDelta = value; break;
                        case "anchoredPosition": rt.anchoredPosition = value; break;
                    }
                }
            }
        }

        static void FillFields(object target, JsonElement e, Context context, int depth = 0)
        {
            FieldInfo[] fields = SerializedFields.Of(target.GetType());
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo field = FindField(fields, p.Name);
                if (field == null)
                    continue;
                try
                {
                    field.SetValue(target, ReadValue(p.Value, field.FieldType, context, depth));
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is ArgumentException || ex is OverflowException)
                {
                    Debug.LogError("Resources: " + context?.File + ": field " + p.Name + " of " + target.GetType().Name + ": " + ex.Message);
                }
            }
        }

        // By name; a leading "_" or "m_" and the letter case do not matter, and [FormerlySerializedAs] names count.
        static FieldInfo FindField(FieldInfo[] fields, string name)
        {
            foreach (FieldInfo f in fields)
                if (f.Name == name)
                    return f;
            string key = Simplify(name);
            foreach (FieldInfo f in fields)
                if (Simplify(f.Name) == key)
                    return f;
            foreach (FieldInfo f in fields)
                foreach (FormerlySerializedAsAttribute former in f.GetCustomAttributes<FormerlySerializedAsAttribute>())
                    if (former.oldName == name)
                        return f;
            return null;
        }

        static string Simplify(string name)
        {
            if (name.StartsWith("m_", StringComparison.Ordinal))
                name = name.Substring(2);
            return name.TrimStart('_').ToLowerInvariant();
        }

        static object ReadValue(JsonElement e, Type type, Context context, int depth)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool))
                return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0d : e.GetBoolean();
            if (type.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String)
                    return Enum.Parse(type, e.GetString(), true);
                return Enum.ToObject(type, e.GetInt64());
            }
            if (type == typeof(char))
                return e.GetString()[0];
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (e.ValueKind == JsonValueKind.String)
                    return Convert.ChangeType(e.GetString(), type, CultureInfo.InvariantCulture);
                if (type == typeof(float) || type == typeof(double))
                    return Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
                return Convert.ChangeType(e.GetDecimal(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
                return ReadReference(e, type, context);
            Type element = SerializedFields.ElementType(type);
            if (element != null)
            {
                List<object> items = new List<object>();
                foreach (JsonElement item in e.EnumerateArray())
                    items.Add(ReadValue(item, element, context, depth));
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                        array.SetValue(items[i], i);
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items)
                    list.Add(item);
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object || depth > 10)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            object nested = SerializedFields.NewInstance(type);
            FillFields(nested, e, context, depth + 1);
            SerializedFields.AfterDeserialize(nested);
            return nested;
        }

        // "./path/in/prefab" (or ".") points inside the prefab being read; any other string is a Resources path.
        static Object ReadReference(JsonElement e, Type type, Context context)
        {
            if (e.ValueKind != JsonValueKind.String)
                return null;
            string path = e.GetString();
            if (path == "." || path.StartsWith("./", StringComparison.Ordinal))
            {
                if (context?.Root == null)
                    return null;
                Transform t = path == "." ? context.Root._Transform : context.Root._Transform.Find(path.Substring(2));
                if (t == null)
                {
                    Debug.LogError("Resources: " + context.File + ": no object at " + path);
                    return null;
                }
                if (type == typeof(GameObject))
                    return t._GameObject;
                if (typeof(Component).IsAssignableFrom(type))
                    return t._GameObject.GetComponent(type);
                return type.IsInstanceOfType(t._GameObject) ? t._GameObject : null;
            }
            return Resources.Load(path, type);
        }
    }
}
