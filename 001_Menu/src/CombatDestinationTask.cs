using UnityEngine;
using Tools.BehaviourTree;

public sealed class CombatDestinationTask : ShipControllerTask {
	public override TaskStatus Run() {
		if (ShipBlackboard.AttackTarget == null) {
			return TaskStatus.Failure;
		}

		Vector3 myPosition = ShipController.transform.position;
		Vector3 targetPosition = ShipBlackboard.AttackTarget.transform.position;
		Vector3 toEnemyVec = targetPosition - myPosition;
		Vector3 toEnemy = toEnemyVec.normalized;

		// Torpedo boats step sideways to turn broadside toward the target.
		if (ShipController.WeaponType == WeaponType.Torpedo) {
			// If it is parallel - sign = 1 quandrant 1,  sign = -1 quandrant 3
			// If it is antiparallel - sign = -1 quandrant 2, sign = 1 quandrant 4
			// If unsure is it parallel or antiparallel, use left side (-right)
			float dotForward = Vector3.Dot(ShipController.transform.forward, toEnemy);
			float sign = Mathf.Sign(dotForward);

			// Exactly perpendicular gives Mathf.Sign(0) = 1, so the destination lies on the left
			// side.
			ShipBlackboard.MoveDestination = myPosition - sign * ShipController.transform.right;
		} else if (AIController.LowHealth) {
			// At low health the ship backs straight away from the enemy by SafeLength.
			ShipBlackboard.MoveDestination = myPosition - toEnemy * ShipController.SafeLength;
		} else {
			// Holds position at 40% of the current weapon's range, angled off the target.
			float weaponRange = ShipController.GetCurrentWeaponController().MaxFireRange * 0.4f;
			float distance = toEnemyVec.magnitude;

			ShipBlackboard.MoveDestination = AIController.GetNearestPositionAroundTarget(
				ShipBlackboard.AttackTarget.transform, weaponRange);
		}

		ShipBlackboard.StopDistance = 1f;

		return TaskStatus.Success;
	}
}
