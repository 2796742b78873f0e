/*
 * Emits occasional particles from a system whose trigger collider is the shield, and turns each
 * particle leaving that collider into a small shield burst. The script also runs in edit mode, but
 * it wires the collider and registers bursts only while playing.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class EnergyShieldPSTriggers : MonoBehaviour
{
	private EnergyShieldEffect _EnergyShieldEffect;
	private ParticleSystem _Ps;

	List<ParticleSystem.Particle> exit = new List<ParticleSystem.Particle>();

	void OnEnable()
	{
		_EnergyShieldEffect = GetComponentInParent<EnergyShieldEffect>();
		_Ps = GetComponent<ParticleSystem>();

		if (Application.isPlaying)
		{
			var shieldCollider = _EnergyShieldEffect.Target.Shield;
			_Ps.trigger.SetCollider(0, shieldCollider);
		}
	}

	void Update()
	{
		// A chance of 0.5 × deltaTime per frame averages about one particle every two seconds.
		if (UnityEngine.Random.value < 0.5f * Time.deltaTime)
			_Ps.Emit(1);
	}

	void OnParticleTrigger()
	{
		int numExit = _Ps.GetTriggerParticles(ParticleSystemTriggerEventType.Exit, exit);
		for (int i = 0; i < numExit; i++)
		{
			ParticleSystem.Particle p = exit[i];
			p.remainingLifetime = 0;

			if (Application.isPlaying)
				_EnergyShieldEffect.RegisterBurst(p.position, 0.25f);

			exit[i] = p;
		}

		_Ps.SetTriggerParticles(ParticleSystemTriggerEventType.Exit, exit);
	}
}
