using System.Collections.Generic;

namespace Tools.BehaviourTree {
	/// <summary>
	/// A node of a behaviour tree. UpdateTask initialises the task on its first update, begins it
	/// again unless it was left running, then runs it.
	/// </summary>
	public abstract class Task {
		private bool _Initialized;
		private TaskStatus _LastStatus;

		public BehaviourTree BehaviourTree { get; set; }
		public List<Task> Children { get; private set; }

		protected Task() {
			Children = new List<Task>();
		}

		public abstract void Init();
		public abstract void Begin();
		public abstract TaskStatus Run();

		public TaskStatus UpdateTask() {
			// Init waits for the first update: the tree is built before the executor and the
			// blackboard that tasks read in Init are set.
			if (!_Initialized) {
				Init();
				_Initialized = true;
			}
			// A running task carries on, so a WaitTask is not restarted on every update.
			if (_LastStatus != TaskStatus.Running) {
				Begin();
			}
			_LastStatus = Run();
			return _LastStatus;
		}

		public T AddChild<T>() where T : Task, new() {
			T child = new T();
			child.BehaviourTree = BehaviourTree;
			BehaviourTree.RegisterTask(child);
			Children.Add(child);
			return child;
		}
	}
}
