/*
 * Launches a torpedo forward at boosted speed, lets it fall under gravity until it reaches
 * SubmergeDepth, then hides its meshes and steers it toward points along the Trajectory ray. Each
 * simulation step raycasts along its motion for damagable targets and passes hits to PerformHit.
 * Enabling and disabling add and remove the instance from two shared active lists, and OnEnable
 * resets the per-flight state. Any damage it takes plays a hit effect and deactivates it.
 */
using System.Collections.Generic;

using UnityEngine;

public class TorpedoProjectile : Projectile, IDamagable
{
	public const float ThrowSpeedMult = 1.5f;
	public const float SubmergeDepth = -0.1f;
	public const float TrajectoryPeek = 1.5f;

	public float Speed = 35;
	public float RotationSpeed = 0.45f;

	public static List<TorpedoProjectile> ActiveTorpedoes = new List<TorpedoProjectile>();

	private float _InitialDist;
	private float _MinDist;
	private Vector3 _Velocity;
	private bool _Submerged;

	public Ray Trajectory { get; set; }

	private void Start()
	{
		gameObject.AddComponent<UI.Markers.TorpedoMarkerProvider>();
	}

	// Recycle handlers.
	protected override void OnEnable()
	{
		base.OnEnable();
		ActiveTorpedoes.Add(this);
		TorpedoController.ActiveTorpedoes.Add(this);
		// Launch velocity is Speed times ThrowSpeedMult, e.g. 35 × 1.5 = 52.5 along forward.
		_Velocity = transform.forward * Speed * ThrowSpeedMult;
		_MinDist = float.MaxValue;
		_Submerged = false;

		Utils.ForEach(GetComponentsInChildren<TrailRenderer>(), a => a.Clear());
		foreach (MeshRenderer mesh in GetComponentsInChildren<MeshRenderer>())
			mesh.enabled = true;
	}

	protected override void OnDisable()
	{
		ActiveTorpedoes.Remove(this);
		TorpedoController.ActiveTorpedoes.Remove(this);
		base.OnDisable();
	}

	private float GetTrajectoryDistance()
	{
		Vector3 pos = transform.position;
		// Zeroing y measures only the horizontal offset; the cross product with the unit ray
		// direction gives the squared perpendicular distance from the ray.
		pos.y = 0;

		return Vector3.Cross(Trajectory.direction, pos - Trajectory.origin).sqrMagnitude;
	}

	private Vector3 GetTrajectoryTarget()
	{
		Vector3 offset = transform.position - Trajectory.origin;
		// frac is how far the torpedo's projection lies along the ray; the target sits
		// TrajectoryPeek (1.5) beyond it at SubmergeDepth, or at the origin while frac is not
		// positive.
		float frac = Vector3.Dot(offset, Trajectory.direction);

		if (frac > 0)
			return Trajectory.origin + Trajectory.direction * (frac + TrajectoryPeek) + Vector3.up * SubmergeDepth;

		return Trajectory.origin + Vector3.up * SubmergeDepth;
	}

	public void ApplyDamage(Damage damage)
	{
		ParticleEffect effect = VisualEffect.GetEffect<ParticleEffect>("TorpedoHit");
		effect.transform.position = transform.position;
		effect.Play();

		gameObject.SetActive(false);
	}

	protected override void SimulateStep(float deltaTime)
	{
		// Predict hits with raycast.
		Vector3 deltaPos = _Velocity * deltaTime;
		Vector3 nextPos = transform.position + deltaPos;
		// The ray starts one step behind the current position and spans five step lengths.
		Vector3 prevPos = transform.position - deltaPos;

		Ray ray = new Ray(prevPos, deltaPos);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, deltaPos.magnitude * 5, Layers.Masks.Damagable))
		{
			// Hits on the instigator's own hierarchy or on objects tagged Shield are ignored.
			if (!hit.transform.IsChildOf(ProjectileDamage.Instigator.transform) &&
			    hit.transform.tag != "Shield")
			{
				IDamagable dmg = hit.transform.GetComponent<IDamagable>();
				if (dmg != null)
				{
					ProjectileDamage.EffectType = EffectType.Torpedo;
					ProjectileDamage.WeaponType = WeaponType.Torpedo;
					ProjectileDamage.Position = hit.point;
					ProjectileDamage.Normal = hit.normal;

					PerformHit(dmg);
				}
			}
		}

		transform.position = nextPos;

		if (nextPos.y > SubmergeDepth)
		{
			// Apply gravity.
			_Velocity -= Vector3.up * 9.8f * deltaTime;
		}
		else if (!_Submerged)
		{
			// Reset target.
			_Velocity = Vector3.Scale(transform.forward, new Vector3(1, 0, 1)).normalized * Speed;
			// Runs on the first step at or below the depth: velocity is flattened to horizontal at
			// normal Speed, meshes are hidden, and the flag stops this from repeating.
			_InitialDist = GetTrajectoryDistance();

			foreach (MeshRenderer mesh in GetComponentsInChildren<MeshRenderer>())
				mesh.enabled = false;

			_Submerged = true;
		}
		else
		{
			// Velocity follows forward, so turning the transform steers it, at most RotationSpeed
			// radians per second.
			_Velocity = transform.forward * Speed;
			_MinDist = Mathf.Min(new float[] { _MinDist, _InitialDist, GetTrajectoryDistance() });

			Vector3 target = GetTrajectoryTarget() - transform.position;
			Vector3 direction = Vector3.RotateTowards(transform.forward, target, RotationSpeed*deltaTime, 0);
			transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
		}
	}
}
