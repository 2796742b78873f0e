/*
 * Runs one anti-torpedo drone as a per-step state machine that an outside caller drives through
 * Simulate. While the ability is recharging, the drone is pulled back to its owner-local origin
 * and then hidden. While the ability is active, the drone follows a sampled curve and then scans.
 * It then waits to be handed a torpedo, chases it at FlyHeight and dives onto it. _Path holds
 * points in the owner's local space, and MoveToPoint removes them from the front. A hit adds the
 * drone to Controller's drone cache and removes the torpedo from its following list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Drone : MonoBehaviour
{
	public DroneState State { get; private set; }
	public bool IsTookOff = false;
	public enum DroneState
	{
		MoveToNextTarget,
		Scaning,
		WaitNextTarget,
		Actack,
		Dive,
		Dead
	}

	#region public items

	public float FlyHeight = 3f;
	public float ScaningTime = 3f;
	public float RotationSpeed = 90f;
	public ShipController Owner;
	public AntiTorpedoDronesAbility Ability;
	public AntiTorpedoDroneController Controller;
	#endregion public items

	#region private items
	private float _Timer = 0f;
	private float _CurrentSpeed = 0f;
	private TorpedoProjectile _Target;
	private readonly List<Vector3> _Path = new List<Vector3>();
	private float _LastDistance = 0;
	#endregion private items

	#region public methods

	public void Simulate(float time)
	{
		if (Ability.State == AbilityState.Recharging)
		{
			_Timer += time;
			// Fraction of TakeOffTime elapsed. A TakeOffTime of zero or less gives 1, so the drone
			// hides on the first recharging step. Because the lerp starts from the current
			// position each step, the return speeds up as the fraction grows.
			var delta = Controller.TakeOffTime > 0 ? _Timer / Controller.TakeOffTime : 1;
			transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, Controller.TakeOffTime > 0 ? _Timer / Controller.TakeOffTime : 1);
			if (delta >= 1)
			{
				Active(false);
			}
		}
		if (Ability.Active)
		{
			_Timer += time;
			switch (State)
			{
				case DroneState.MoveToNextTarget:
					{
						// Repositioning uses a quarter of the ability's speed and acceleration.
						// Once only the final point remains, the acceleration is negated so the
						// drone slows into it.
						var acc = (_Path.Count == 1) ? -Ability.DroneAcceleration / 4 : Ability.DroneAcceleration / 4;
						var moved = MoveToPoint(time, Ability.DroneSpeed / 4f, acc);
						// MoveToPoint returns false only when _Path is empty, meaning all sampled
						// points have been consumed.
						if (!moved)
						{
							Scaning();
						}
						break;
					}
				case DroneState.Actack:
					{
						if (_Target == null || !_Target.gameObject.activeInHierarchy)
						{
							Ready();
						}
						else
						{
							var targetLocalPosition = Owner.transform.InverseTransformPoint(_Target.transform.position);
							// The torpedo's owner-local height is replaced by FlyHeight, so the
							// chase stays level above the ship.
							targetLocalPosition -= new Vector3(0, targetLocalPosition.y, 0);
							targetLocalPosition += new Vector3(0, FlyHeight, 0);

							_Path.Clear();
							_Path.Add(targetLocalPosition);
							var moved = MoveToPoint(time, Ability.DroneSpeed, Ability.DroneAcceleration);
							// Closeness is measured on world x and z only.
							var pos2 = new Vector2(_Target.transform.position.x, _Target.transform.position.z);
							var pos1 = new Vector2(transform.position.x, transform.position.z);
							var delta = (pos2 - pos1).magnitude;
							// Resetting _Timer matters because Dive uses it as its interpolation
							// clock.
							if (!moved || delta < Ability.DestoryDistance)
							{
								State = DroneState.Dive;
								_Timer = 0;
							}
						}
					}
					break;
				case DroneState.Dive:
					{
						Dive();
						break;
					}
				case DroneState.WaitNextTarget:
					// Only the local player's ship returns waiting drones to the controller.
					if (Owner.IsLocalPlayerShip)
						Controller.DroneFree(this);
					break;
				case DroneState.Scaning:
					{
						if (_Timer >= ScaningTime)
						{
							Ready();
						}
						break;
					}
			}
		}
	}

	public void Ready()
	{
		_Timer = 0;
		State = DroneState.WaitNextTarget;
	}

	public void Scaning()
	{
		State = DroneState.Scaning;
		_Timer = 0;
	}

	public void LandingToShip()
	{
		_Timer = 0;
	}

	public void SetPathForNewTarget(Vector3[] spline)
	{
		State = DroneState.MoveToNextTarget;
		_Timer = 0;
		_Path.Clear();
		// Takes 11 samples at t = 0, 0.1 … 1, so the spline must have at least four points.
		for (int i = 0; i <= 10; i++)
		{
			_Path.Add(GetPoint(spline, i / 10f));
		}
		// Starting at infinity means the first distance check can never count as moving away from
		// a point.
		_LastDistance = float.PositiveInfinity;
	}

	public void SetTarget(TorpedoProjectile torpedo)
	{
		State = DroneState.Actack;
		_Target = torpedo;
		_LastDistance = float.PositiveInfinity;
	}

	public void Active(bool active)
	{
		gameObject.SetActive(active);
	}

	#endregion public methods

	#region private methods

	private bool MoveToPoint(float time, float maxSpeed, float acceleration)
	{
		if (_Path.IsNullOrEmpty())
			return false;
		var startPos = _Path[0];
		if (acceleration < 0)
		{
			var distance = (startPos - transform.localPosition).magnitude;
			// Braking starts only once the remaining distance falls below this value. For example,
			// speed 5 and acceleration -0.1 give 5 + 10 - 5 = 10 units.
			var dacc = _CurrentSpeed + 10 + 100 * acceleration / 2;
			if (dacc >= distance)
			{
				_CurrentSpeed += acceleration * time;
			}
		}
		else
		{
			_CurrentSpeed += acceleration * time;
		}
		_CurrentSpeed = Mathf.Clamp(_CurrentSpeed, 0, maxSpeed);
		// rotating
		{
			//Calculate the rotation to target
			var targetRotation = Quaternion.LookRotation(startPos - transform.localPosition);

			//Calculate the angles to target by subtract our rotation from it
			Vector3 targetAngles = targetRotation.eulerAngles - transform.rotation.eulerAngles;

			var rotation = new Vector3(-Mathf.DeltaAngle(targetAngles.x, 0), -Mathf.DeltaAngle(targetAngles.y, 0), -Mathf.DeltaAngle(targetAngles.z, 0));

			var maxAngle = Mathf.Abs(rotation.y);
			// The turn step scales with the speed fraction and with the yaw error. With
			// RotationSpeed 90, time 0.1, full speed and a 45° yaw error, the limit is 9 × 1 × 0.5
			// = 4.5°. At zero speed the drone does not turn.
			var maxRotation = RotationSpeed * time * (_CurrentSpeed / maxSpeed) * Mathf.Clamp01(maxAngle / RotationSpeed);

			var clampedRotation = new Vector3(Mathf.Clamp(rotation.x, -maxRotation, maxRotation),
				Mathf.Clamp(rotation.y, -maxRotation, maxRotation),
				Mathf.Clamp(rotation.z, -maxRotation, maxRotation));

			transform.Rotate(clampedRotation);
		}
		// moving
		{
			// Movement is always along the drone's current forward direction, converted to owner
			// space, so steering comes only from the rotation above.
			var globalNextPos = transform.forward + transform.position;
			var localNextPos = Owner.transform.InverseTransformPoint(globalNextPos) - transform.localPosition;
			var directionalOne = localNextPos.normalized;
			var oldDistance = (startPos - transform.localPosition).magnitude;
			var deltaPositon = _CurrentSpeed * directionalOne * time;
			var deltaMagnitude = deltaPositon.magnitude;
			// In the attack state, the step is shortened so the drone stops exactly on the point
			// instead of passing it.
			transform.localPosition += deltaPositon * ((State == DroneState.Actack && oldDistance < deltaMagnitude) ? oldDistance / deltaMagnitude : 1);
			oldDistance = (startPos - transform.localPosition).magnitude;
			deltaMagnitude = (maxSpeed * directionalOne * time).magnitude;
			var distance = (startPos - transform.localPosition).magnitude;
			// A point counts as reached in any of these cases: it is within one full-speed step or
			// 0.5 units; the drone has stopped on the last point; or the distance to an
			// intermediate point grows again, meaning the drone has passed it.
			if (distance < deltaMagnitude || distance < 0.5f || (_CurrentSpeed <= float.Epsilon && _Path.Count == 1) || (_Path.Count > 1 && distance > _LastDistance))
			{
				_Path.RemoveAt(0);
				_LastDistance = float.PositiveInfinity;
			}
			else
			{
				_LastDistance = distance;
			}
		}
		return true;
	}

	private void Dive()
	{
		// The lerp fraction _Timer / 2 reaches 1 after two seconds, which snaps the drone onto the
		// torpedo.
		transform.position = Vector3.Lerp(transform.position, _Target.transform.position, _Timer / 2);
		var delta = (_Target.transform.position - transform.position).magnitude;
		if (delta < Ability.DestoryDistance)
		{
			State = DroneState.Dead;
			Controller.CacheDrones.Add(this);
			Controller.FolowingTorpedoes.Remove(_Target);
			gameObject.SetActive(false);
			_Target.ApplyDamage(null);
		}
	}

	private Vector3 GetPoint(IList<Vector3> pts, float t)
	{
		// Cubic Bernstein weights. At t = 0.5, the four points are weighted 0.125, 0.375, 0.375
		// and 0.125.
		float omt = 1f - t;
		float omt2 = omt * omt;
		float t2 = t * t;

		return
			pts[0] * (omt2 * omt) +
			pts[1] * (3f * omt2 * t) +
			pts[2] * (3f * omt * t2) +
			pts[3] * (t2 * t);
	}
	#endregion

	#region DEBUG

	void OnDrawGizmos()
	{
		if (_Path.IsNullOrEmpty())
			return;
		// Path points are offset only by the owner's world position, with no rotation applied.
		var pos = Owner.transform.position;
		Gizmos.color = Color.yellow;
		var first = _Path.First();
		Gizmos.DrawSphere(first + pos, 0.1f);
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(_Path.Last() + pos, 0.1f);
		Gizmos.color = Color.red;
		Vector3 prev = pos + _Path[0];
		for (int i = 0; i < _Path.Count; i++)
		{
			Vector3 next = pos + _Path[i];
			Gizmos.DrawLine(prev, next);
			prev = next;
		}
	}

	#endregion DEBUG
}
