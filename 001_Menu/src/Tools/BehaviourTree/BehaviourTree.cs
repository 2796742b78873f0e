/*
 * Root of a behaviour tree that holds the blackboard, the executor and a registry of tasks. Each
 * run simply ticks its first child, so the tree needs at least one child.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tools.BehaviourTree {
	public class BehaviourTree : Task 
    {
        public List<Task> Tasks { get; private set; }
        public Blackboard Blackboard { get; set; }
        public BehaviourTreeExecutor Executor { get; set; }
        public BehaviourTree() {
            BehaviourTree = this;
            Tasks = new List<Task>();
        }
		public override void Init() {}
        public override void Begin() {}
        public override TaskStatus Run() {
			return Children[0].UpdateTask();
		}

        public void RegisterTask(Task task) {
            Tasks.Add(task);
        }
	}
}
