// Stand-in for the Unity engine's API: Resources and TextAsset. Assets are files under <AppContext.BaseDirectory>/Resources:
// path.json is a ScriptableObject (or other asset) or a prefab as JSON of its serialized fields (see README.md);
// path.prefab, JSON too, is a prefab beside an asset of the same name, as the engine keeps them apart by type;
// path.txt, path.bytes and other text files are TextAssets. A missing asset gives null. A loaded asset is kept, so
// every load of a path returns the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        [NonSerialized] private readonly byte[] _Bytes;

        internal TextAsset(byte[] bytes)
        {
            _Bytes = bytes;
        }

        public string text => Encoding.UTF8.GetString(_Bytes);
        public byte[] bytes => _Bytes;

        public override string ToString() => text;
    }

    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".bytes", ".json", ".prefab", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

        // Loaded assets by file: the main asset first, then the sub-assets.
        private static readonly Dictionary<string, Object[]> _Loaded = new Dictionary<string, Object[]>(StringComparer.Ordinal);
        private static readonly Dictionary<string, TextAsset> _TextOfJson = new Dictionary<string, TextAsset>(StringComparer.Ordinal);

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string file in FindFiles(path))
            {
                foreach (Object asset in AssetsOf(file, systemTypeInstance))
                {
                    Object match = Match(asset, systemTypeInstance);
                    if (match != null)
                        return match;
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> result = new List<Object>();
            List<string> files = FindFiles(path);
            if (files.Count == 0)
            {
                string directory = FindDirectory(path);
                if (directory != null)
                    files.AddRange(Directory.GetFiles(directory, "*", SearchOption.AllDirectories).Where(IsAssetFile).OrderBy(f => f, StringComparer.Ordinal));
            }
            foreach (string f in files)
            {
                foreach (Object asset in AssetsOf(f, systemTypeInstance))
                {
                    Object match = Match(asset, systemTypeInstance);
                    if (match != null)
                        result.Add(match);
                }
            }
            return result.ToArray();
        }

        // The asset itself, or for a component type the component on a prefab's root.
        static Object Match(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
                return asset;
            if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
                return go.GetComponent(type);
            return null;
        }

        static IEnumerable<Object> AssetsOf(string file, Type requested)
        {
            bool json = IsJson(file);
            if (json && requested.IsAssignableFrom(typeof(TextAsset)) && requested != typeof(Object))
            {
                if (!_TextOfJson.TryGetValue(file, out TextAsset text))
                {
                    text = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                    _TextOfJson[file] = text;
                }
                return new Object[] { text };
            }
            if (_Loaded.TryGetValue(file, out Object[] assets) && (assets.Length > 0 || !json))
                return assets;
            string name = Path.GetFileNameWithoutExtension(file);
            if (json)
            {
                assets = JsonAssets.Load(file, name, requested, a => _Loaded[file] = a);
                if (assets.Length == 0)
                {
                    // Not cached, so that a later load with a concrete type can read it.
                    _Loaded.Remove(file);
                    return assets;
                }
            }
            else
            {
                assets = new Object[] { new TextAsset(File.ReadAllBytes(file)) { name = name } };
            }
            _Loaded[file] = assets;
            return assets;
        }

        static bool IsAssetFile(string file)
        {
            string ext = Path.GetExtension(file);
            return !Path.GetFileName(file).StartsWith(".", StringComparison.Ordinal) && !ext.Equals(".meta", StringComparison.OrdinalIgnoreCase)
                   && TextExtensions.Contains(ext.ToLowerInvariant());
        }

        static bool IsJson(string file) => file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase);

        // The files of an asset path, the extension left out; letter case does not matter. JSON assets come
        // before text files of the same name, and the name as written before other letter cases.
        static List<string> FindFiles(string path)
        {
            string relative = Normalize(path);
            string directory = relative.Length == 0 ? null : FindDirectory(Path.GetDirectoryName(relative));
            if (directory == null)
                return new List<string>();
            string fileName = Path.GetFileName(relative);
            return Directory.GetFiles(directory)
                .Where(f => IsAssetFile(f) && Path.GetFileNameWithoutExtension(f).Equals(fileName, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => IsJson(f) ? 0 : 1).ThenBy(f => Path.GetFileNameWithoutExtension(f) == fileName ? 0 : 1)
                .ThenBy(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? 0 : 1).ToList();
        }

        static string FindDirectory(string path)
        {
            string current = Root;
            if (!Directory.Exists(current))
                return null;
            foreach (string part in Normalize(path).Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                string exact = Path.Combine(current, part);
                if (Directory.Exists(exact))
                {
                    current = exact;
                    continue;
                }
                current = Directory.GetDirectories(current).FirstOrDefault(d => Path.GetFileName(d).Equals(part, StringComparison.OrdinalIgnoreCase));
                if (current == null)
                    return null;
            }
            return current;
        }

        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        internal static void Reset()
        {
            _Loaded.Clear();
            _TextOfJson.Clear();
        }
    }
}
