/*
 * Drives toward the blackboard's move destination through MoveToPosition. It returns Running while
 * a path exists, Success on arrival and Failure with no path. The destination is cleared on
 * Success or Failure so a later run can set a new one.
 */
using UnityEngine;
using Tools.BehaviourTree;

public class MoveToTask : ShipControllerTask {
	public override TaskStatus Run() {
		if (ShipBlackboard.MoveDestination == null) {
			return TaskStatus.Failure;
		}

		bool pathExists, destinationReached;

		AIController.MoveToPosition(ShipBlackboard.MoveDestination.Value,
				ShipBlackboard.StopDistance, out pathExists, out destinationReached);

		TaskStatus status = destinationReached ? TaskStatus.Success :
			pathExists ? TaskStatus.Running : TaskStatus.Failure;

		if (status != TaskStatus.Running) {
			ShipBlackboard.MoveDestination = null;
		}

		return status;
	}
}
