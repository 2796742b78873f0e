// Stand-in for the Unity engine's API: Animator, its state info and StateMachineBehaviour. Animation assets are engine
// data and are not written: nothing plays, so every state lasts no time.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length => 0f;
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
        }

        public void Play(string stateName)
        {
        }

        public void Play(int stateNameHash)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
