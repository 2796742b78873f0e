// Stand-in for the Unity engine's API: MonoBehaviour, the scripts whose messages (Awake, Start, Update, ...) the player loop sends.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Life cycle state the player loop keeps.
        [NonSerialized] internal bool _Awoken;
        [NonSerialized] internal bool _OnEnableCalled;
        [NonSerialized] internal bool _Started;
        [NonSerialized] internal bool _StartQueued;
        [NonSerialized] internal int _ExecutionOrder;
        [NonSerialized] internal long _Sequence;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (_GameObject == null || _Destroyed || !_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Coroutines.Invoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Coroutines.Invoke(this, methodName, time, repeatRate);
    }
}
