/*
 * Ticks children in order and returns the first Success or Running, leaving later children
 * unticked. It reports Failure when no child returns Success or Running, including when there are
 * no children.
 */
namespace Tools.BehaviourTree {
    public class SelectorTask : Task
    {
        public override void Init() {}
        public override void Begin() {}
        public override TaskStatus Run() {
            foreach (Task child in Children) {
                TaskStatus status = child.UpdateTask();
                switch (status) {
                    case TaskStatus.Failure:
                        break;
                    case TaskStatus.Success:
                    case TaskStatus.Running:
                        return status;
                }
            }
            return TaskStatus.Failure;
        }
    }
}
