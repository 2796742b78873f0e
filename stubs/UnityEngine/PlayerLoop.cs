// Stand-in for the Unity engine's API: the player loop. It keeps the live objects, sends the script messages
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) and runs one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The one entry through which the host program (and tests) drive the engine stand-in.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Number of scenes in the build settings (build indexes 0..SceneCount-1). Default 1.</summary>
        public static int SceneCount
        {
            get => SceneManager.sceneCountInBuildSettings;
            set => SceneManager._SceneCount = value;
        }

        /// <summary>True once Application.Quit was called: the host ends its loop.</summary>
        public static bool QuitRequested => Application._QuitRequested;

        /// <summary>
        /// Starts the game as the engine does: sceneLoaded for scene 0, then the [RuntimeInitializeOnLoadMethod] methods of
        /// the given assemblies.
        /// </summary>
        public static void Start(params Assembly[] assemblies)
        {
            List<MethodInfo> methods = new List<MethodInfo>();
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) || method.GetParameters().Length != 0 || method.ContainsGenericParameters)
                            continue;
                        methods.Add(method);
                    }
                }
            }
            // Every found method runs here after sceneLoaded, whatever load type its attribute
            // names, while Unity runs methods marked BeforeSceneLoad and similar types earlier.
            SceneManager.RaiseSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
            foreach (MethodInfo method in methods)
                Runtime.InvokeStatic(method);
        }

        /// <summary>Runs one frame, its delta time measured on the real clock.</summary>
        public static void RunFrame() => Runtime.RunFrame(-1f);

        /// <summary>Runs one frame of the given unscaled delta time in seconds (the clock then advances by exactly that).</summary>
        public static void RunFrame(float deltaTime) => Runtime.RunFrame(deltaTime);

        /// <summary>
        /// Forgets every object, coroutine, scene, loaded asset and the time, as at a fresh start (scene 0 loaded and active).
        /// PlayerPrefs stay (PlayerPrefs.DeleteAll clears them).
        /// </summary>
        public static void Reset() => Runtime.Reset();
    }

    internal static class Runtime
    {
        private static readonly List<GameObject> _GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _StartQueue = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> _DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _Messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<Type, int> _ExecutionOrders = new Dictionary<Type, int>();
        private static readonly Stopwatch _Clock = Stopwatch.StartNew();
        private static long _Sequence;
        private static double _LastFrameClock;
        private static bool _QuitSent;

        internal static double RealClock => _Clock.Elapsed.TotalSeconds;

        #region Registry

        internal static void RegisterGameObject(GameObject go)
        {
            go._SceneHandle = SceneManager.ActiveHandle;
            _GameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            for (int i = 0; i < _GameObjects.Count; i++)
                if (!_GameObjects[i]._Destroyed)
                    yield return _GameObjects[i];
        }

        internal static IEnumerable<Object> EnumerateLiveObjects(Type type, bool includeInactive)
        {
            bool gameObjects = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject go in LiveGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                if (gameObjects)
                    yield return go;
                foreach (Component c in go._Components.ToArray())
                    if (!c._Destroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }

        internal static List<GameObject> RootsOfScene(int handle)
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in LiveGameObjects())
                if (go._Transform._Parent == null && go._SceneHandle == handle)
                    roots.Add(go);
            return roots;
        }

        internal static int RootSiblingIndex(Transform t) => RootsOfScene(t._GameObject._SceneHandle).IndexOf(t._GameObject);

        #endregion

        #region Components and activation

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = AttachComponent(go, type);
            if (c != null && !go._IsAsset && go.activeInHierarchy)
                Activate(c);
            return c;
        }

        // Creates the component on the object without sending it any message.
        internal static Component AttachComponent(GameObject go, Type type)
        {
            if (ReferenceEquals(go, null) || go._Destroyed)
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(RectTransform) && !(go._Transform is RectTransform))
                return ReplaceWithRectTransform(go);
            if (typeof(Transform).IsAssignableFrom(type))
                return go._Transform;
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + go.name + " because it disallows multiple components of its type.");
                return null;
            }
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
                if (go.GetComponent(require.m_Type0) == null)
                    AddComponent(go, require.m_Type0);

            Component c = (Component)Activator.CreateInstance(type, true);
            c._GameObject = go;
            go._Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                mb._ExecutionOrder = ExecutionOrderOf(type);
                mb._Sequence = ++_Sequence;
                if (!go._IsAsset)
                    InsertBehaviour(mb);
            }
            return c;
        }

        // Adding a RectTransform replaces the plain Transform, keeping its place and children.
        static RectTransform ReplaceWithRectTransform(GameObject go)
        {
            Transform old = go._Transform;
            RectTransform rt = new RectTransform();
            rt._GameObject = go;
            rt._LocalPosition = old._LocalPosition;
            rt._LocalRotation = old._LocalRotation;
            rt._LocalScale = old._LocalScale;
            rt._Parent = old._Parent;
            if (old._Parent != null)
                old._Parent._Children[old._Parent._Children.IndexOf(old)] = rt;
            foreach (Transform child in old._Children)
            {
                child._Parent = rt;
                rt._Children.Add(child);
            }
            go._Components[go._Components.IndexOf(old)] = rt;
            go._Transform = rt;
            old._Destroyed = true;
            return rt;
        }

        // A component copied onto an asset that becomes a scene object joins the loop.
        internal static void RegisterBehaviour(MonoBehaviour mb)
        {
            mb._ExecutionOrder = ExecutionOrderOf(mb.GetType());
            mb._Sequence = ++_Sequence;
            InsertBehaviour(mb);
        }

        /// <summary>
        /// Only the DefaultExecutionOrder attribute sets the order here, while Unity also uses the
        /// order set in the project's script execution order settings.
        /// </summary>
        static int ExecutionOrderOf(Type type)
        {
            if (!_ExecutionOrders.TryGetValue(type, out int order))
            {
                DefaultExecutionOrder attribute = type.GetCustomAttribute<DefaultExecutionOrder>(true);
                order = attribute != null ? attribute.order : 0;
                _ExecutionOrders[type] = order;
            }
            return order;
        }

        // Keeps the behaviours sorted by execution order, then by creation.
        static void InsertBehaviour(MonoBehaviour mb)
        {
            int index = _Behaviours.Count;
            while (index > 0 && _Behaviours[index - 1]._ExecutionOrder > mb._ExecutionOrder)
                index--;
            _Behaviours.Insert(index, mb);
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb._Destroyed)
                return;
            if (!mb._Awoken)
            {
                mb._Awoken = true;
                Call(mb, "Awake");
                if (mb._Destroyed || !mb._GameObject.activeInHierarchy)
                    return;
            }
            if (mb._Enabled && !mb._OnEnableCalled)
            {
                mb._OnEnableCalled = true;
                Call(mb, "OnEnable");
                if (!mb._Started && !mb._StartQueued)
                {
                    mb._StartQueued = true;
                    _StartQueue.Add(mb);
                }
            }
        }

        internal static void Deactivate(Component c, bool stopCoroutines)
        {
            if (!(c is MonoBehaviour mb))
                return;
            if (mb._OnEnableCalled)
            {
                mb._OnEnableCalled = false;
                Call(mb, "OnDisable");
            }
            if (stopCoroutines)
                Coroutines.StopAll(mb);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb._Destroyed || mb._GameObject == null || !mb._Awoken || !mb._GameObject.activeInHierarchy)
                return;
            if (mb._Enabled)
                Activate(mb);
            else
                Deactivate(mb, false);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (go._IsAsset)
                return;
            List<GameObject> affected = new List<GameObject>();
            CollectActiveSubtree(go, affected);
            foreach (GameObject g in affected)
            {
                foreach (Component c in g._Components.ToArray())
                {
                    if (g._Destroyed || g.activeInHierarchy != active)
                        break;
                    if (active)
                        Activate(c);
                    else
                        Deactivate(c, true);
                }
            }
        }

        // The object and the descendants whose activity follows it.
        static void CollectActiveSubtree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go._Transform._Children)
                if (child._GameObject._ActiveSelf)
                    CollectActiveSubtree(child._GameObject, result);
        }

        static void CollectSubtree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (Transform child in go._Transform._Children)
                CollectSubtree(child._GameObject, result);
        }

        #endregion

        #region Destruction

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _DestroyQueue.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.time + delay : float.NegativeInfinity));
        }

        static void ProcessDestroyQueue()
        {
            for (int round = 0; round < 100 && _DestroyQueue.Count > 0; round++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < _DestroyQueue.Count; i++)
                {
                    if (_DestroyQueue[i].Value <= Time.time)
                    {
                        due.Add(_DestroyQueue[i].Key);
                        _DestroyQueue.RemoveAt(i);
                        i--;
                    }
                }
                if (due.Count == 0)
                    return;
                foreach (Object obj in due)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._Destroyed)
                return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    Call(so, "OnDisable");
                    Call(so, "OnDestroy");
                    so._Destroyed = true;
                    break;
                default:
                    obj._Destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> subtree = new List<GameObject>();
            CollectSubtree(go, subtree);
            if (!go._IsAsset)
            {
                if (go.activeInHierarchy)
                {
                    List<GameObject> active = new List<GameObject>();
                    CollectActiveSubtree(go, active);
                    foreach (GameObject g in active)
                        foreach (Component c in g._Components.ToArray())
                            Deactivate(c, true);
                }
                foreach (GameObject g in subtree)
                    foreach (Component c in g._Components.ToArray())
                        if (c is MonoBehaviour mb && mb._Awoken && !mb._Destroyed)
                            Call(mb, "OnDestroy");
            }
            go._Transform._Parent?._Children.Remove(go._Transform);
            go._Transform._Parent = null;
            foreach (GameObject g in subtree)
            {
                g._Destroyed = true;
                foreach (Component c in g._Components)
                {
                    c._Destroyed = true;
                    if (c is MonoBehaviour mb)
                        Coroutines.Forget(mb);
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && !c._GameObject._IsAsset)
            {
                Deactivate(mb, true);
                if (mb._Awoken)
                    Call(mb, "OnDestroy");
                Coroutines.Forget(mb);
            }
            c._GameObject._Components.Remove(c);
            c._Destroyed = true;
        }

        #endregion

        #region Messages

        // The method a message calls: found by name, public or not, declared on the most derived type, as the engine does.
        static MethodInfo FindMessage(Type type, string message, int argumentCount)
        {
            (Type, string, int) key = (type, message, argumentCount);
            if (_Messages.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length == argumentCount && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            _Messages[key] = found;
            return found;
        }

        internal static object Call(Object target, string message, params object[] args)
        {
            MethodInfo m = FindMessage(target.GetType(), message, args.Length);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
        }

        internal static void InvokeStatic(MethodInfo method)
        {
            try
            {
                method.Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        #endregion

        #region Frame

        internal static void RunFrame(float deltaTime)
        {
            double now = RealClock;
            if (deltaTime < 0f)
            {
                deltaTime = Mathf.Min((float)(now - _LastFrameClock), Time.maximumDeltaTime);
                Time.BeginFrame(deltaTime, (float)(now - _LastFrameClock));
            }
            else
            {
                // An explicit delta is passed on as it is, without the maximumDeltaTime cap that
                // the real-clock branch applies and that Unity applies to every frame's delta
                // time.
                Time.BeginFrame(deltaTime, deltaTime);
            }
            _LastFrameClock = now;

            SceneManager.ProcessPending();
            FlushStarts();

            // Only FixedUpdate is sent in each fixed step, and no physics simulation follows, so
            // no collision or trigger messages are sent and no rigidbody moves, unlike Unity's
            // fixed loop.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.BeginFixedStep();
                foreach (MonoBehaviour mb in _Behaviours.ToArray())
                    if (mb._Started && mb._OnEnableCalled && !mb._Destroyed)
                        Call(mb, "FixedUpdate");
                Time.EndFixedStep();
            }
            FlushStarts();

            foreach (MonoBehaviour mb in _Behaviours.ToArray())
                if (mb._Started && mb._OnEnableCalled && !mb._Destroyed)
                    Call(mb, "Update");
            Coroutines.Tick(Coroutines.Phase.Update);

            foreach (MonoBehaviour mb in _Behaviours.ToArray())
                if (mb._Started && mb._OnEnableCalled && !mb._Destroyed)
                    Call(mb, "LateUpdate");

            // No rendering happens between LateUpdate and the end-of-frame coroutines, so
            // rendering messages such as OnGUI and OnWillRenderObject are never sent.
            Coroutines.Tick(Coroutines.Phase.EndOfFrame);
            // Destruction is done here, after the end-of-frame coroutines, while Unity destroys
            // objects after the Update loop and before rendering.
            ProcessDestroyQueue();

            _Behaviours.RemoveAll(b => b._Destroyed);
            _GameObjects.RemoveAll(g => g._Destroyed);
            SendQuitIfRequested();
        }

        static void FlushStarts()
        {
            while (_StartQueue.Count > 0)
            {
                List<MonoBehaviour> batch = new List<MonoBehaviour>(_StartQueue);
                _StartQueue.Clear();
                batch.Sort((a, b) => a._ExecutionOrder != b._ExecutionOrder ? a._ExecutionOrder.CompareTo(b._ExecutionOrder) : a._Sequence.CompareTo(b._Sequence));
                foreach (MonoBehaviour mb in batch)
                {
                    mb._StartQueued = false;
                    if (mb._Destroyed || mb._Started || !mb._OnEnableCalled)
                        continue;
                    mb._Started = true;
                    if (Call(mb, "Start") is IEnumerator routine && mb.isActiveAndEnabled)
                        mb.StartCoroutine(routine);
                }
            }
        }

        internal static void SendQuitIfRequested()
        {
            if (!Application._QuitRequested || _QuitSent)
                return;
            _QuitSent = true;
            foreach (MonoBehaviour mb in _Behaviours.ToArray())
                if (!mb._Destroyed)
                    Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        internal static void Reset()
        {
            foreach (GameObject go in _GameObjects)
            {
                go._Destroyed = true;
                foreach (Component c in go._Components)
                    c._Destroyed = true;
            }
            _GameObjects.Clear();
            _Behaviours.Clear();
            _StartQueue.Clear();
            _DestroyQueue.Clear();
            Coroutines.Reset();
            Time.Reset();
            SceneManager.Reset();
            Resources.Reset();
            Application._QuitRequested = false;
            _QuitSent = false;
            _LastFrameClock = RealClock;
        }

        #endregion
    }
}
