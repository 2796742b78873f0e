// Stand-in for the Unity engine's API: coroutines and the yield instructions they wait on, run by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            Routine,
            Operation,
            Custom
        }

        internal readonly MonoBehaviour _Owner;
        internal readonly IEnumerator _Routine;
        internal bool _Done;
        internal bool _Stepping;
        internal WaitKind _Wait;
        internal int _WaitFrame;
        internal float _WaitUntil;
        internal AsyncOperation _WaitOperation;
        internal CustomYieldInstruction _WaitCustom;
        // A nested IEnumerator runs as a child that stops with its parent.
        internal Coroutine _Child;
        internal readonly List<Coroutine> _Waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _Owner = owner;
            _Routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _Seconds;

        public WaitForSeconds(float seconds)
        {
            _Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _WaitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_WaitUntil < 0f)
                    _WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < _WaitUntil;
                if (!wait)
                    _WaitUntil = -1f;
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _Predicate = predicate;
        }

        public override bool keepWaiting => !_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _IsDone;
        internal float _Progress;

        public bool isDone => _IsDone;
        public float progress => _Progress;
        /// <summary>
        /// Finish ends the operation whatever this holds; in Unity, false keeps a scene load at
        /// progress 0.9 with isDone false.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            _Progress = 1f;
            _IsDone = true;
        }
    }

    internal static class Coroutines
    {
        internal enum Phase
        {
            Update,
            EndOfFrame
        }

        private sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        private static readonly List<Coroutine> _Running = new List<Coroutine>();
        private static readonly List<Invocation> _Invocations = new List<Invocation>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            _Running.Add(c);
            Step(c);
            return c;
        }

        // Runs the routine until it yields something to wait on, or ends.
        static void Step(Coroutine c)
        {
            if (c._Done || c._Stepping)
                return;
            c._Stepping = true;
            try
            {
                while (!c._Done)
                {
                    c._Wait = Coroutine.WaitKind.None;
                    bool moved;
                    try
                    {
                        moved = c._Routine.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, c._Owner);
                        moved = false;
                    }
                    if (c._Done)
                        return;
                    if (!moved)
                    {
                        Finish(c);
                        return;
                    }
                    if (!Wait(c, c._Routine.Current))
                        return;
                }
            }
            finally
            {
                c._Stepping = false;
            }
        }

        // Sets what the coroutine waits on; true when it may go on at once.
        static bool Wait(Coroutine c, object yielded)
        {
            c._WaitFrame = Time.frameCount;
            switch (yielded)
            {
                case null:
                    c._Wait = Coroutine.WaitKind.NextFrame;
                    return false;
                case WaitForSeconds seconds:
                    c._Wait = Coroutine.WaitKind.Seconds;
                    c._WaitUntil = Time.time + seconds._Seconds;
                    return false;
                case WaitForEndOfFrame _:
                    c._Wait = Coroutine.WaitKind.EndOfFrame;
                    return false;
                case Coroutine other:
                    if (other._Done)
                        return true;
                    c._Wait = Coroutine.WaitKind.Routine;
                    other._Waiters.Add(c);
                    return false;
                case AsyncOperation operation:
                    if (operation.isDone)
                        return true;
                    c._Wait = Coroutine.WaitKind.Operation;
                    c._WaitOperation = operation;
                    return false;
                // A custom instruction is first checked at the next coroutine pass, as the engine does,
                // even when it is already satisfied.
                case CustomYieldInstruction custom:
                    c._Wait = Coroutine.WaitKind.Custom;
                    c._WaitCustom = custom;
                    return false;
                case IEnumerator nested:
                    Coroutine child = new Coroutine(c._Owner, nested);
                    c._Child = child;
                    c._Wait = Coroutine.WaitKind.Routine;
                    child._Waiters.Add(c);
                    _Running.Add(child);
                    Step(child);
                    return c._Wait == Coroutine.WaitKind.None;
                default:
                    c._Wait = Coroutine.WaitKind.NextFrame;
                    return false;
            }
        }

        static void Finish(Coroutine c)
        {
            c._Done = true;
            Coroutine[] waiters = c._Waiters.ToArray();
            c._Waiters.Clear();
            foreach (Coroutine waiter in waiters)
            {
                if (waiter._Done)
                    continue;
                if (waiter._Child == c)
                    waiter._Child = null;
                waiter._Wait = Coroutine.WaitKind.None;
                // A waiter that is stepping right now goes on by itself.
                if (!waiter._Stepping)
                    Step(waiter);
            }
        }

        internal static void Tick(Phase phase)
        {
            foreach (Coroutine c in _Running.ToArray())
            {
                if (c._Done || c._Owner._Destroyed)
                    continue;
                if (Ready(c, phase))
                    Step(c);
            }
            if (phase == Phase.Update)
                RunInvocations();
            _Running.RemoveAll(c => c._Done);
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c._Wait)
            {
                case Coroutine.WaitKind.NextFrame:
                    return phase == Phase.Update && Time.frameCount > c._WaitFrame;
                case Coroutine.WaitKind.Seconds:
                    return phase == Phase.Update && Time.frameCount > c._WaitFrame && Time.time >= c._WaitUntil;
                case Coroutine.WaitKind.Operation:
                    return phase == Phase.Update && c._WaitOperation.isDone;
                case Coroutine.WaitKind.EndOfFrame:
                    return phase == Phase.EndOfFrame;
                case Coroutine.WaitKind.Custom:
                    return phase == Phase.Update && !c._WaitCustom.keepWaiting;
                default:
                    return false;
            }
        }

        internal static void Stop(Coroutine c)
        {
            if (c == null || c._Done)
                return;
            c._Done = true;
            if (c._Child != null)
                Stop(c._Child);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in _Running.ToArray())
                if (ReferenceEquals(c._Owner, owner))
                    c._Done = true;
        }

        // A destroyed behaviour loses its coroutines and pending invokes.
        internal static void Forget(MonoBehaviour owner)
        {
            StopAll(owner);
            _Invocations.RemoveAll(i => ReferenceEquals(i.Owner, owner));
        }

        #region Invoke

        internal static void Invoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            _Invocations.Add(new Invocation { Owner = owner, Method = methodName, Time = Time.time + time, Repeat = repeatRate });
        }

        static void RunInvocations()
        {
            foreach (Invocation invocation in _Invocations.ToArray())
            {
                if (invocation.Time > Time.time || !_Invocations.Contains(invocation))
                    continue;
                if (invocation.Owner._Destroyed)
                {
                    _Invocations.Remove(invocation);
                    continue;
                }
                if (invocation.Repeat > 0f)
                    invocation.Time += invocation.Repeat;
                else
                    _Invocations.Remove(invocation);
                if (invocation.Owner.isActiveAndEnabled || invocation.Repeat <= 0f)
                    Runtime.Call(invocation.Owner, invocation.Method);
            }
        }

        #endregion

        internal static void Reset()
        {
            _Running.Clear();
            _Invocations.Clear();
        }
    }
}
