// Stand-in for the Unity engine's API: Animator, its state info and StateMachineBehaviour. Animation assets are engine
// data and are not written: the animator keeps its parameters and the state it was told to play.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int _Hash;
        internal float _NormalizedTime;
        internal float _Length;

        public float length => _Length;
        public float speed => 1f;
        public bool loop => false;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<int, object> _Parameters = new Dictionary<int, object>();
        [NonSerialized] private int _State;

        public float speed { get; set; } = 1f;

        // A stable hash of the name (FNV-1a), the same in every run.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name ?? "")
            {
                hash ^= c;
                hash *= 16777619;
            }
            return (int)hash;
        }

        public void SetFloat(string name, float value) => _Parameters[StringToHash(name)] = value;
        public void SetFloat(int id, float value) => _Parameters[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => _Parameters.TryGetValue(id, out object v) && v is float f ? f : 0f;
        public void SetTrigger(string name) => _Parameters[StringToHash(name)] = true;
        public void SetTrigger(int id) => _Parameters[id] = true;

        public void Play(string stateName) => Play(StringToHash(stateName), -1, 0f);
        public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
        public void Play(int stateNameHash, int layer) => Play(stateNameHash, layer, 0f);

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            _State = stateNameHash;
        }

        public void Update(float deltaTime)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { _Hash = _State, _NormalizedTime = 0f, _Length = 0f };
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
