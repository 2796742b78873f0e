/*
 * Ticks every child in order on each run, ignores their results and always reports Success.
 */
namespace Tools.BehaviourTree {
    public class ExecuteAllTask : Task {
        public override void Init() { }
        public override void Begin() { }
        public override TaskStatus Run() {
            foreach (Task child in Children) {
                child.UpdateTask();
            }
            return TaskStatus.Success;
        }
    }
}
