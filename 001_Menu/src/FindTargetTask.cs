/*
 * Keeps the blackboard's attack target current. With no target, or one no longer alive and
 * visible, it rebuilds the list of enemy ships reachable within the current weapon's max range and
 * picks the best-scoring one. A live target that drops out of reach is cleared, and a new one is
 * chosen on the next run. Succeeds whenever a target is held.
 */
using UnityEngine;
using System.Collections.Generic;

using Tools.BehaviourTree;

public sealed class FindTargetTask : ShipControllerTask {
	public List<ShipController> ReachableTargets { get; private set; }

	public override void Init() {
		base.Init();
		ReachableTargets = new List<ShipController>();
	}

	public override TaskStatus Run() {
		FindTarget();
		return ShipBlackboard.AttackTarget == null ? TaskStatus.Failure : TaskStatus.Success;
	}

	private void FindTarget() {
		if (ShipBlackboard.AttackTarget == null || !ShipBlackboard.AttackTarget.AliveAndVisible) {
			UpdateReachableTargets();
			ShipBlackboard.AttackTarget = SelectAttackTarget();
		} else if (!ShipController.CheckReachability(ShipBlackboard.AttackTarget, ShipController.GetCurrentWeaponController().MaxFireRange)) {
			ShipBlackboard.AttackTarget = null;
		}
	}

	private void UpdateReachableTargets() {
		ReachableTargets.Clear();
		float weaponFireRange = ShipController.GetCurrentWeaponController().MaxFireRange;

		for (int i = 0; i < ShipController.ActiveShips.Count; ++i) {
			ShipController target = ShipController.ActiveShips[i];

			if (target.AliveAndVisible && target.TeamIndex != ShipController.TeamIndex
					&& ShipController.CheckReachability(target, weaponFireRange)) {
				ReachableTargets.Add(target);
			}
		}
	}

	public ShipController SelectAttackTarget() {
		Vector3 viewDir = Vector3.ProjectOnPlane(ShipController.AimDirection, Vector3.up);
		// Stays -1 when the list is empty, so null is returned.
		int maxValueIndex = -1;
		float maxValue = float.MinValue;

		for (int i = 0; i < ReachableTargets.Count; i++) {
			float targetValue = TargetValue(ReachableTargets[i], viewDir);

			if (maxValue < targetValue) {
				maxValue = targetValue;
				maxValueIndex = i;
			}
		}

		if (maxValueIndex != -1) {
			return ReachableTargets[maxValueIndex];
		} else {
			return null;
		}
	}

	private float TargetValue(ShipController target, Vector3 viewDir) {
		Vector3 relativePosition = target.transform.position - ShipController.transform.position;
		float distance = relativePosition.magnitude;
		Vector3 direction = relativePosition.normalized;
		float viewAlign = Vector3.Dot(viewDir, direction);
		// Score is alignment with the aim direction, from -1 to 1, minus distance/500. A target
		// dead ahead at 250 scores 0.5, while one 90 degrees off at 50 scores -0.1.
		float targetValue = viewAlign - (distance / 500f);

		return targetValue;
	}
}
