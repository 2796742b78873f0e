// Stand-in for the Unity engine's API: Time, the frame clock that the player loop advances.
namespace UnityEngine
{
    public static class Time
    {
        private static float _Time;
        private static float _DeltaTime;
        private static float _UnscaledTime;
        private static float _UnscaledDeltaTime;
        private static float _FixedTime;
        private static float _TimeScale = 1f;
        private static float _SceneLoadTime;
        private static double _Realtime;
        private static double _RealtimeFrameStart;
        private static int _FrameCount;
        private static bool _InFixedStep;

        public static float time => _InFixedStep ? _FixedTime : _Time;
        public static float deltaTime => _InFixedStep ? fixedDeltaTime : _DeltaTime;
        /// <summary>
        /// In this stub the unscaled values stay the frame's values inside a fixed step; Unity
        /// returns the fixed-step unscaled time there.
        /// </summary>
        public static float unscaledTime => _UnscaledTime;
        public static float unscaledDeltaTime => _UnscaledDeltaTime;
        public static float fixedTime => _FixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeSinceLevelLoad => _Time - _SceneLoadTime;
        public static int frameCount => _FrameCount;

        /// <summary>Seconds since the start: the real clock, or the sum of the delta times the host passed.</summary>
        public static float realtimeSinceStartup => (float)(_Realtime + (Runtime.RealClock - _RealtimeFrameStart));

        public static float timeScale
        {
            get => _TimeScale;
            set => _TimeScale = value < 0f ? 0f : value;
        }

        /// <summary>
        /// The delta is used as passed and is not capped by maximumDeltaTime here, whereas Unity
        /// caps deltaTime at that value.
        /// </summary>
        internal static void BeginFrame(float unscaledDelta, float realDelta)
        {
            _FrameCount++;
            _UnscaledDeltaTime = unscaledDelta;
            _UnscaledTime += unscaledDelta;
            _DeltaTime = unscaledDelta * _TimeScale;
            _Time += _DeltaTime;
            _Realtime = _Realtime + realDelta;
            _RealtimeFrameStart = Runtime.RealClock;
        }

        internal static void BeginFixedStep()
        {
            _FixedTime += fixedDeltaTime;
            _InFixedStep = true;
        }

        internal static void EndFixedStep()
        {
            _InFixedStep = false;
        }

        internal static void MarkSceneLoad()
        {
            _SceneLoadTime = _Time;
        }

        internal static void Reset()
        {
            _Time = 0f;
            _DeltaTime = 0f;
            _UnscaledTime = 0f;
            _UnscaledDeltaTime = 0f;
            _FixedTime = 0f;
            _TimeScale = 1f;
            _SceneLoadTime = 0f;
            _Realtime = 0d;
            _RealtimeFrameStart = Runtime.RealClock;
            _FrameCount = 0;
            _InFixedStep = false;
            fixedDeltaTime = 0.02f;
        }
    }
}
