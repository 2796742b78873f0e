// Stand-in for the Unity engine's API: scenes by build index. The scene count is set by the host (EngineHost.SceneCount);
// scene contents are engine assets and are not written, so a loaded scene starts empty. Scene 0 is loaded at start.
// Loads and unloads take effect at the start of the next frame, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int _Handle;

        internal Scene(int handle)
        {
            _Handle = handle;
        }

        public int handle => _Handle;
        public int buildIndex => SceneManager.Data(_Handle)?.BuildIndex ?? -1;
        public string name => SceneManager.Data(_Handle)?.Name;

        public bool IsValid() => SceneManager.Data(_Handle) != null;

        public bool Equals(Scene other) => _Handle == other._Handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => _Handle;
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int Handle;
            public int BuildIndex;
            public string Name;
            public bool Loaded;
        }

        private sealed class PendingLoad
        {
            public int BuildIndex;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public bool Unload;
            public int UnloadHandle;
        }

        internal const int DontDestroyOnLoadHandle = -1;

        internal static int _SceneCount = 1;
        private static readonly List<SceneData> _Scenes = new List<SceneData>();
        private static readonly List<PendingLoad> _Pending = new List<PendingLoad>();
        private static readonly SceneData _DontDestroyOnLoad = new SceneData { Handle = DontDestroyOnLoadHandle, BuildIndex = -1, Name = "DontDestroyOnLoad", Loaded = true };
        private static int _ActiveHandle;
        private static int _LastHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            Reset();
        }

        public static int sceneCountInBuildSettings => _SceneCount;
        public static int sceneCount => _Scenes.Count;

        internal static int ActiveHandle => _ActiveHandle;

        internal static SceneData Data(int handle)
        {
            if (handle == DontDestroyOnLoadHandle)
                return _DontDestroyOnLoad;
            return _Scenes.Find(s => s.Handle == handle);
        }

        public static Scene GetActiveScene() => new Scene(_ActiveHandle);

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            SceneData data = _Scenes.Find(s => s.BuildIndex == buildIndex);
            return new Scene(data?.Handle ?? 0);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = Data(scene.handle);
            if (data == null || !data.Loaded || data == _DontDestroyOnLoad)
                return false;
            ChangeActive(data.Handle);
            return true;
        }

        #region Loading

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(sceneBuildIndex, mode);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(IndexOfName(sceneName), mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Queue(sceneBuildIndex, mode);


        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = _Scenes.Find(s => s.Handle == scene.handle);
            if (data == null || _Scenes.Count <= 1)
            {
                Debug.LogError("Scene to unload is invalid or is the last loaded scene.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            _Pending.Add(new PendingLoad { Unload = true, UnloadHandle = data.Handle, Operation = operation });
            return operation;
        }

        /// <summary>
        /// Scene names here are only "Scene" followed by the build index, and a name must match one
        /// of them exactly. Unity instead takes each name from its scene asset, and LoadScene also
        /// accepts the scene's path.
        /// </summary>
        static int IndexOfName(string sceneName)
        {
            for (int i = 0; i < _SceneCount; i++)
                if (NameOf(i) == sceneName)
                    return i;
            return -1;
        }

        static string NameOf(int buildIndex) => "Scene" + buildIndex;

        static AsyncOperation Queue(int buildIndex, LoadSceneMode mode)
        {
            if (buildIndex < 0 || buildIndex >= _SceneCount)
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings (" + _SceneCount + " scenes).");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            _Pending.Add(new PendingLoad { BuildIndex = buildIndex, Mode = mode, Operation = operation });
            return operation;
        }

        // At the start of a frame: a queued load reaches 0.9 and, when its activation is allowed, takes effect.
        internal static void ProcessPending()
        {
            foreach (PendingLoad pending in _Pending.ToArray())
            {
                if (pending.Unload)
                {
                    _Pending.Remove(pending);
                    Unload(pending.UnloadHandle);
                    pending.Operation.Finish();
                    continue;
                }
                pending.Operation._Progress = 0.9f;
                if (!pending.Operation.allowSceneActivation)
                    continue;
                _Pending.Remove(pending);
                Activate(pending.BuildIndex, pending.Mode);
                pending.Operation.Finish();
            }
        }

        static void Activate(int buildIndex, LoadSceneMode mode)
        {
            int oldActive = _ActiveHandle;
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in _Scenes.ToArray())
                    Unload(old.Handle, false);
                _ActiveHandle = oldActive;
            }
            SceneData data = new SceneData { Handle = ++_LastHandle, BuildIndex = buildIndex, Name = NameOf(buildIndex), Loaded = true };
            _Scenes.Add(data);
            if (mode == LoadSceneMode.Single || _ActiveHandle == 0)
            {
                Time.MarkSceneLoad();
                ChangeActive(data.Handle);
            }
            RaiseSceneLoaded(new Scene(data.Handle), mode);
        }

        static void Unload(int handle, bool reactivate = true)
        {
            SceneData data = _Scenes.Find(s => s.Handle == handle);
            if (data == null)
                return;
            foreach (GameObject root in Runtime.RootsOfScene(handle))
                Runtime.DestroyNow(root);
            data.Loaded = false;
            _Scenes.Remove(data);
            if (_ActiveHandle == handle && reactivate)
                _ActiveHandle = 0;
            Raise(() => sceneUnloaded?.Invoke(new Scene(handle)));
            if (reactivate && _ActiveHandle == 0 && _Scenes.Count > 0)
                ChangeActive(_Scenes[0].Handle);
        }

        static void ChangeActive(int handle)
        {
            Scene old = new Scene(_ActiveHandle);
            _ActiveHandle = handle;
            if (old.handle != handle)
                Raise(() => activeSceneChanged?.Invoke(old, new Scene(handle)));
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Raise(() => sceneLoaded?.Invoke(scene, mode));
        }

        // A failing handler is logged, as the engine does, and the load goes on.
        static void Raise(Action raise)
        {
            try
            {
                raise();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        #endregion

        internal static void Reset()
        {
            _Scenes.Clear();
            _Pending.Clear();
            _LastHandle = 0;
            SceneData first = new SceneData { Handle = ++_LastHandle, BuildIndex = 0, Name = NameOf(0), Loaded = true };
            _Scenes.Add(first);
            _ActiveHandle = first.Handle;
        }
    }
}
