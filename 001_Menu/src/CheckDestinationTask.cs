/*
 * Succeeds while the blackboard holds a move destination; fails otherwise.
 */
using UnityEngine;
using Tools.BehaviourTree;

public class CheckDestinationTask : ShipControllerTask {
	public override TaskStatus Run() {
		return ShipBlackboard.MoveDestination == null ? TaskStatus.Failure : TaskStatus.Success;
	}
}
