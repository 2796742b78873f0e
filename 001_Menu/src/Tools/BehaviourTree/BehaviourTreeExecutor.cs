/*
 * Component that builds its tree and blackboard in Awake, links itself to the tree and then calls
 * Init. Subclasses tick the tree by calling UpdateBT, which only works after Awake.
 */
using UnityEngine;

namespace Tools.BehaviourTree {
	public abstract class BehaviourTreeExecutor : MonoBehaviour 
    {
        protected abstract BehaviourTree BuildBehaviourTree();
        protected abstract Blackboard BuildBlackboard();
        public BehaviourTree BehaviourTree { get; private set; }
        protected virtual void Awake() 
        {
            BehaviourTree = BuildBehaviourTree();
            BehaviourTree.Blackboard = BuildBlackboard();
            BehaviourTree.Executor = this;

            BehaviourTree.Init();
        }
		protected void UpdateBT() 
        {
            BehaviourTree.UpdateTask();
        }
	}
}
