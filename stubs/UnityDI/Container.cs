// Stand-in for UnityDI, the dependency container library: registrations of services, each made once on its first
// Resolve, with the [Dependency] fields of what it makes filled.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityDI
{
    public static class ContainerHolder
    {
        /// <summary>The game's container. Tests may replace it with a fresh one.</summary>
        public static Container Container { get; set; } = new Container();
    }

    public class Container
    {
        private sealed class Registration
        {
            public Func<Registration, object> Create;
            public object Instance;
        }

        private readonly Dictionary<Type, Registration> _Registrations = new Dictionary<Type, Registration>();

        /// <summary>A plain class, made with its constructor.</summary>
        public void RegisterSingleton<T>() where T : class
        {
            Register(typeof(T), r => Activator.CreateInstance(typeof(T), true));
        }

        /// <summary>A component: the one in the scene, else a new GameObject holding it that survives scene loads.</summary>
        public void RegisterUnitySingleton<T>() where T : Component
        {
            Register(typeof(T), r =>
            {
                T found = Object.FindObjectOfType<T>();
                if (found != null)
                    return found;
                // Made inactive so that its fields are filled before it wakes.
                GameObject go = new GameObject(typeof(T).Name);
                go.SetActive(false);
                Object.DontDestroyOnLoad(go);
                T component = go.AddComponent<T>();
                r.Instance = component;
                BuildUp(component);
                go.SetActive(true);
                return component;
            });
        }

        /// <summary>A ScriptableObject asset, loaded from Resources by the type's name.</summary>
        public void RegisterUnityScriptableObject<T>() where T : ScriptableObject
        {
            Register(typeof(T), r =>
            {
                T asset = Resources.Load<T>(typeof(T).Name);
                if (asset == null)
                    throw new InvalidOperationException("UnityDI: no asset Resources/" + typeof(T).Name + " for " + typeof(T).FullName);
                return asset;
            });
        }

        /// <summary>An object made by the caller.</summary>
        public void RegisterInstance<T>(T instance)
        {
            _Registrations[typeof(T)] = new Registration { Instance = instance };
        }

        /// <summary>The game asks only for unnamed registrations; a null name is that one.</summary>
        public T Resolve<T>(string name = null) => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (!_Registrations.TryGetValue(type, out Registration registration))
                throw new InvalidOperationException("UnityDI: " + type.FullName + " is not registered");
            // A destroyed component is made again.
            if (registration.Instance == null || (registration.Instance is Object o && o == null && registration.Create != null))
            {
                object instance = registration.Create(registration);
                registration.Instance = instance;
                BuildUp(instance);
            }
            return registration.Instance;
        }

        /// <summary>
        /// Fills the [Dependency] fields of an object, private ones and those of base classes included.
        /// A dependency with no registration is left as it is (null), so that its users can do without it.
        /// </summary>
        public void BuildUp(object obj)
        {
            for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsDefined(typeof(DependencyAttribute), true) && _Registrations.ContainsKey(field.FieldType))
                        field.SetValue(obj, Resolve(field.FieldType));
            }
        }

        void Register(Type type, Func<Registration, object> create)
        {
            _Registrations[type] = new Registration { Create = create };
        }
    }
}
