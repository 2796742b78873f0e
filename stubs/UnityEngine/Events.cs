// Stand-in for the Unity engine's API: UnityEvent and UnityAction. Listeners added at run time are kept and called in
// order by Invoke; they are not serialized, so a copied object starts without them, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);


    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _Listeners = new List<Delegate>();

        private List<Delegate> Listeners => _Listeners ??= new List<Delegate>();

        internal void Add(Delegate listener) => Listeners.Add(listener);

        internal void Remove(Delegate listener)
        {
            int index = Listeners.LastIndexOf(listener);
            if (index >= 0)
                Listeners.RemoveAt(index);
        }

        internal Delegate[] Snapshot() => Listeners.ToArray();

        public void RemoveAllListeners() => Listeners.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
