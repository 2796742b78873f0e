// Stand-in for the Unity engine's API: finds a script type by name across the loaded assemblies (for prefab JSON and
// the "$type" of other JSON assets).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class TypeResolver
    {
        private static readonly Dictionary<(string, Type), Type> _Cache = new Dictionary<(string, Type), Type>();

        internal static Type Find(string name, Type baseType)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            if (_Cache.TryGetValue((name, baseType), out Type found) && found != null)
                return found;
            Type byShortName = null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null || !baseType.IsAssignableFrom(t) || t.IsAbstract || t.ContainsGenericParameters)
                        continue;
                    if (t.FullName == name)
                    {
                        found = t;
                        break;
                    }
                    if (t.Name == name && byShortName == null)
                        byShortName = t;
                }
                if (found != null)
                    break;
            }
            found ??= byShortName;
            _Cache[(name, baseType)] = found;
            return found;
        }
    }
}
