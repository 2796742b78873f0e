/*
 * Sets the move destination 0.75 radius from the blackboard's control point, on the ship's side,
 * with one ship length as stop distance. It stays Running until the ship's team owns the point,
 * then clears the target and succeeds.
 */
using UnityEngine;

using Tools.BehaviourTree;

public class CaptureCPTask : ShipControllerTask {
	public override void Init() {
		base.Init();
	}

	public override void Begin() {
	}

	public override TaskStatus Run() {
		ControlPoint target = ShipBlackboard.ControlPointTarget;
		if (target == null) {
			return TaskStatus.Failure;
		}
		float addRadius = target.Radius * 0.75f;

		ShipBlackboard.MoveDestination = AIController.GetNearestPositionAroundTarget(target.transform, addRadius);
		ShipBlackboard.StopDistance = ShipController.Length;
		TaskStatus status = (target.OwnerTeam == ShipController.TeamIndex ? TaskStatus.Success : TaskStatus.Running);
		if (status != TaskStatus.Running) {
			ShipBlackboard.ControlPointTarget = null;
		}
		return status;
	}
}
