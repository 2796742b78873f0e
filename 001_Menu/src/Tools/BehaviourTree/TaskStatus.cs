/*
 * The outcomes that a behaviour tree task's Run reports to UpdateTask.
 */
namespace Tools.BehaviourTree {
	public enum TaskStatus {
		Success,
		Failure,
		/// <summary>
		/// On its next update, the task carries on without calling Begin again.
		/// </summary>
		Running,
	}
}
