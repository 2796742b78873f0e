// Stand-in for the Unity engine's API: PlayerPrefs, kept in <AppContext.BaseDirectory>/PlayerPrefs.json, written on
// every change and read back at the next start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store _Store;

        static string FilePath => Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (_Store == null)
                {
                    try
                    {
                        _Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null;
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: cannot read " + FilePath + ": " + e.Message);
                    }
                    _Store ??= new Store();
                }
                return _Store;
            }
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.Ints[key] = value;
            // Each set writes the whole file at once in this stub, while Unity keeps changes in
            // memory until Save is called or the application quits normally.
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.Strings[key] = value;
            Save();
        }

        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Strings.ContainsKey(key);

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void DeleteAll()
        {
            _Store = new Store();
            Save();
        }

        public static void Save()
        {
            if (_Store == null)
                return;
            try
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(_Store));
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: cannot write " + FilePath + ": " + e.Message);
            }
        }

        static void Remove(string key)
        {
            Data.Ints.Remove(key);
            Data.Strings.Remove(key);
        }
    }
}
