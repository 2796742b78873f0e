/*
 * Behaviour-tree leaf that, each run, picks a weapon for the blackboard's attack target, aims at
 * it and fires. A weapon switch starts a 3.5 s penalty that blocks both selecting and firing.
 * Torpedoes also wait a random 0.5–3 s between shots and are held while a navigation obstacle lies
 * along the aim line. The task fails only when there is no attack target.
 */
using System.Linq;
using UnityEngine;

using Tools.BehaviourTree;

public class AttackTargetTask : ShipControllerTask {
	private const float WeaponChangePenalty = 3.5f;
	private float _LastWeaponChangedTime = 0f;
	private WeaponType _LastWeaponType;

	private float _LastTorpedoesShotTime = 0f;
	private float _CurrentTorpedoesShotDelay = 0f;

	/// <summary>
	/// _LastWeaponChangedTime starts at 0, so this is also true for the first 3.5 s after level
	/// load.
	/// </summary>
	private bool ChangingWeapon => Time.timeSinceLevelLoad - _LastWeaponChangedTime <= WeaponChangePenalty;

	public override TaskStatus Run() {
		if (ShipBlackboard.AttackTarget == null) {
			return TaskStatus.Failure;
		}

		SelectWeapon();
		AimAtTarget(ShipBlackboard.AttackTarget);
		AttackTarget(ShipBlackboard.AttackTarget);

		return TaskStatus.Success;
	}

	public void AttackTarget(ShipController target) {
		if (ChangingWeapon) {
			return;
		}
		bool torpedo = ShipController.WeaponType == WeaponType.Torpedo;

		InvisibileAbility invisibleAbility = ShipController.AbilityController.GetAbility<InvisibileAbility>();
		// While the invisibility ability is active, only torpedoes are fired.
		if (invisibleAbility != null && invisibleAbility.Active && !torpedo) {
			return;
		}
		if (torpedo) {
			if (Time.timeSinceLevelLoad - _LastTorpedoesShotTime < _CurrentTorpedoesShotDelay) {
				return;
			}
			bool blocked = Physics.Raycast(ShipController.transform.position,
				ShipController.AimDirection, ShipController.AimDistance, Layers.Masks.NavigationObstacle);
			if (blocked) {
				return;
			}
			_CurrentTorpedoesShotDelay = 0.5f + Random.Range(0f, 2.5f);
			_LastTorpedoesShotTime = Time.timeSinceLevelLoad;
		}
		ShipController.Fire(false);
	}

	/// <summary>
	/// For torpedoes that can hit, aims at the predicted hit position flattened to the horizontal.
	/// Otherwise aims straight at the target. The aim distance is always the true distance to the
	/// target.
	/// </summary>
	private void AimAtTarget(ShipController target) {


		var relativePosition = target.transform.position - ShipController.transform.position;
		float distance = relativePosition.magnitude;

		ShipController.SetAimTarget(target);
		Vector3 direction;
		if (ShipController.WeaponType == WeaponType.Torpedo && ShipController.TorpedoController.CanHit(target)) {
			var hitPosition = ShipController.TorpedoController.GetHitPosition(target);
			direction = hitPosition - ShipController.transform.position;
			direction.y = 0f;
			direction.Normalize();
		} else {
			direction = relativePosition / distance;
		}

		ShipController.SetAimDirection(direction);
		ShipController.SetAimDistance(distance);
	}

	private void SelectWeapon() {
		if (ChangingWeapon) {
			return;
		}

		WeaponType newWeapon = ChooseWeapon(ShipBlackboard.AttackTarget);
		ShipController.SetWeaponType(newWeapon);
		// The penalty timer restarts only when the weapon type actually changed.
		if (_LastWeaponType != ShipController.WeaponType) {
			_LastWeaponType = ShipController.WeaponType;
			_LastWeaponChangedTime = Time.timeSinceLevelLoad;
		}
	}

	/// <summary>
	/// Priority order: torpedo within 70% of max range squared (about 84% of the range), then
	/// rocket, aviation and artillery. Only reloaded weapons in range are chosen, and the fallback
	/// is the first available weapon.
	/// </summary>
	private WeaponType ChooseWeapon(ShipController target) {
		var relativePosition = target.transform.position - ShipController.transform.position;
		float distanceSqr = relativePosition.sqrMagnitude;

		if (ShipController.AvailableWeapons.Contains(WeaponType.Torpedo)
				&& ShipController.TorpedoController.Reloaded
				&& distanceSqr < ShipController.TorpedoController.MaxFireRangeSqr * 0.7f) {
			return WeaponType.Torpedo;
		}

		if (ShipController.AvailableWeapons.Contains(WeaponType.Rocket)
				&& ShipController.RocketController.Reloaded
				&& distanceSqr < ShipController.RocketController.MaxFireRangeSqr) {
			return WeaponType.Rocket;
		}

		if (ShipController.AvailableWeapons.Contains(WeaponType.Aviation)
				&& ShipController.AviationController.Reloaded
				&& distanceSqr < ShipController.AviationController.MaxFireRangeSqr) {
			return WeaponType.Aviation;
		}

		if (ShipController.AvailableWeapons.Contains(WeaponType.Artillery)) {
			return WeaponType.Artillery;
		}

		return ShipController.AvailableWeapons.First();
	}
}
