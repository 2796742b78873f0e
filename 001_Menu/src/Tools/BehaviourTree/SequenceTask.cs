/*
 * Ticks children in order and returns Failure as soon as one fails. A child reporting Running does
 * not stop the loop, and the result is Success when no child fails.
 */
namespace Tools.BehaviourTree {
    public class SequenceTask : Task {
        private int _CurrentTaskIndex;
        public override void Init() { }
        public override void Begin() { }
        public override TaskStatus Run() {
            foreach (Task child in Children) {
                TaskStatus status = child.UpdateTask();
                switch (status) {
                    case TaskStatus.Success:
                    case TaskStatus.Running:
                        _CurrentTaskIndex++;
                        break;
                    case TaskStatus.Failure:
                        return status;
                }
            }
            return TaskStatus.Success;
        }
    }
}
