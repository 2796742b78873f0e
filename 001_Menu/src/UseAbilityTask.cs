/*
 * At random 0.5–3.5 s intervals, applies at most one ready ability whose condition holds, and does
 * nothing while any ability is active. Abilities are tried in list order and the first that
 * qualifies is applied. Succeeds only when one was applied.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

using Tools.BehaviourTree;

public class UseAbilityTask : ShipControllerTask {
	private const float UseShieldAccumulatedDamage = 0.1f;
	private float _CheckTime = 0f;
	private List<Ability> _Abilities = null;

	public override void Init() {
		base.Init();
		_Abilities = ShipController.AbilityController.Abilities;
	}

	public override TaskStatus Run() {
		float time = Time.timeSinceLevelLoad;
		// Returns Failure without rescheduling the next check.
		if (_CheckTime > time || _Abilities.Any(a => a.Active)) {
			return TaskStatus.Failure;
		}
		bool usable = false;
		bool lowHealth = AIController.LowHealth;
		bool hasPriorityTarget = (ShipBlackboard.AttackTarget != null);
		foreach (var ability in _Abilities) {
			if (ability.State != AbilityState.Ready) {
				continue;
			}
			switch (ability.Type) {
				case AbilityType.AntiTorpedoWave: {
						var antiTorpedoWaveAbility = ShipController.AbilityController.GetAbility<AntiTorpedoWaveAbility>();
						usable = antiTorpedoWaveAbility.DetectTorpedoesInRange(false, false, true);
					}
					break;
				case AbilityType.Shield: {
						if (hasPriorityTarget) {
							// Shield is used when recent damage is at least 10% of max health,
							// e.g. 150 of 1000 gives 0.15. It is considered only while there is a
							// target.
							float damageFraction = ShipController.DamageAccumulator.GetDamage(time) / ShipController.MaxHealth;
							usable = damageFraction >= UseShieldAccumulatedDamage;
						}
					}
					break;
				case AbilityType.Stealth: {
						if (hasPriorityTarget && lowHealth) {
							// Stealth is considered only with a target and low health, and is used
							// when CheckDetected(5f) reports false.
							usable = !ShipController.AbilityController.GetAbility<InvisibileAbility>().CheckDetected(5f);
						}
					}
					break;
				case AbilityType.Heal: {
						// Heals only when missing health covers the full heal amount: max 1000,
						// health 700 and heal 250 qualifies.
						float diff = ShipController.MaxHealth - ShipController.Health;
						float healAmmount = ShipController.AbilityController.GetAbility<HealAbility>().HealAmmount;
						usable = diff >= healAmmount;
					}
					break;
				case AbilityType.SpeedUp: {
						usable = true;
						break;
					}
			}
			if (usable) {
				ability.Apply();
				break;
			}
		}

		// The next check is scheduled whether or not an ability was used.
		float checkInterval = 0.5f + Random.Range(0f, 3f);
		_CheckTime = time + checkInterval;
		return usable ? TaskStatus.Success : TaskStatus.Failure;
	}
}
