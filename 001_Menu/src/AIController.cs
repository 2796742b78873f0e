/*
 * Drives one AI ship. On Awake it registers with the AIScheduler, caches its ShipController and
 * blackboard, and writes the blackboard's target and counter ship types in a fixed cycle:
 * battleship, cruiser, destroyer. UpdateAI ticks the behaviour tree unless the ship is dead, and
 * tree tasks steer through MoveToPosition and GetNearestPositionAroundTarget. MoveToPosition plans
 * a NavMesh path from the ship's predicted position and picks a steering point along it. It bends
 * that heading away from nearby ships and from obstacles ahead, then MoveToDirection turns it into
 * throttle and rudder. CheckStuck keeps per-ship timing state so that a ship blocked by an
 * obstacle reverses until the way ahead clears.
 */
using Tools.BehaviourTree;
using UnityEngine;
using UnityEngine.AI;

public class AIController : BehaviourTreeExecutor {

	#region Constants

	/// <summary>
	/// Degrees by which GetNearestPositionAroundTarget rotates the approach point about the
	/// vertical axis.
	/// </summary>
	public const float TargetAngle = 30f;
	/// <summary>
	/// Seconds of current velocity projected ahead to get the path start; velocity (0,0,5) starts
	/// the search 10 units ahead.
	/// </summary>
	public const float MovePredictionTime = 2f;
	/// <summary>
	/// The ping sensor's cast length is speed times this, so a ship at speed 5 looks 60 units
	/// ahead.
	/// </summary>
	public const float HitPredictionTime = 12f;
	/// <summary>
	/// Ships nearer than this push the ship away. The steer intensity scales how far the heading
	/// turns, and the stop intensity sets how sharply speed drops when the ship faces the push.
	/// </summary>
	public const float SeparationRadius = 15f;
	public const float SeparationSteerIntensity = 0.45f;
	public const float SeparationStopIntensity = 1.75f;

	#endregion

	#region Private members

	/// <summary>
	/// Extra seconds added to the next stuck check after entering or leaving the stuck state, so
	/// each state holds for at least six seconds.
	/// </summary>
	private const float TimeAfterStuck = 5f;
	private const float TimeAfterUnstuck = 5f;
	private const float CheckStuckInterval = 1f;

	/// <summary>
	/// Search radii tried in order when the target is off the NavMesh.
	/// </summary>
	private readonly float[] _TargetPositionDistances = new float[] { 10f, 30f, 100f };

	/// <summary>
	/// Non-null while the ship is reversing out of a stuck spot; only whether it is null is read.
	/// </summary>
	private Vector3? _StuckPosition = null;
	private Vector3 _LastPosition = Vector3.zero;
	/// <summary>
	/// Zero means CheckStuck has not yet taken its first sample.
	/// </summary>
	private float _LastCheckTime = 0f;

	#endregion

	#region Unity methods

	protected override void Awake() {
		base.Awake();
		SingletonBehaviour<AIScheduler>.Instance.Register(this);
		ShipController = GetComponent<ShipController>();
		ShipBlackboard = BehaviourTree.Blackboard as ShipBlackboard;
		switch (ShipController.ShipType) {
			case ShipType.Battleship: {
					ShipBlackboard.TargetShipType = ShipType.Cruiser;
					ShipBlackboard.CounterShipType = ShipType.Destroyer;
					break;
				}
			case ShipType.Cruiser: {
					ShipBlackboard.TargetShipType = ShipType.Destroyer;
					ShipBlackboard.CounterShipType = ShipType.Battleship;
					break;
				}
			case ShipType.Destroyer: {
					ShipBlackboard.TargetShipType = ShipType.Battleship;
					ShipBlackboard.CounterShipType = ShipType.Cruiser;
					break;
				}
			// Any other ship type gets None for both.
			default: {
					ShipBlackboard.TargetShipType = ShipType.None;
					ShipBlackboard.CounterShipType = ShipType.None;
					break;
				}
		}
	}

	private void OnDestroy() {
		// Skips unregistering when no scheduler instance exists.
		if (SingletonBehaviour<AIScheduler>.Instance != null) {
			SingletonBehaviour<AIScheduler>.Instance.Unregister(this);
		}
	}

	#endregion

	#region BehaviourTreeExecutor implementation

	protected override BehaviourTree BuildBehaviourTree() {
		return BehaviourTreeBuilder<ShipBTBuilder>.Instance.Build();
	}

	protected override Blackboard BuildBlackboard() {
		return new ShipBlackboard();
	}

	#endregion

	#region Public properties

	public ShipController ShipController { get; private set; }
	public ShipBlackboard ShipBlackboard { get; private set; }
	/// <summary>
	/// True below 35% health, e.g. 0.3 gives true.
	/// </summary>
	public bool LowHealth => ShipController.NormalizedHealth < 0.35f;

	#endregion

	#region Public methods

	public void UpdateAI() {
		if (ShipController.Dead) {
			return;
		}
		UpdateBT();
	}
	/// <summary>
	/// pathExists stays false when no path is found, even after snapping the target, or when the
	/// path has fewer than two corners. destinationReached is set only when the steering point is
	/// the last corner and lies within stopDistance. speed scales the throttle.
	/// </summary>
	public void MoveToPosition(Vector3 targetPosition, float stopDistance, out bool pathExists, out bool destinationReached, float speed = 1f) {
		pathExists = false; destinationReached = false;

		NavMeshPath path = new NavMeshPath();
		Vector3 searchPosition = transform.position + ShipController.Velocity * MovePredictionTime;
		bool hasPath = NavMesh.CalculatePath(searchPosition, targetPosition, NavMesh.AllAreas, path);
		if (!hasPath) {
			// Retries with the target snapped onto the NavMesh.
			targetPosition = SampleNavmeshPoint(targetPosition);
			hasPath = NavMesh.CalculatePath(searchPosition, targetPosition, NavMesh.AllAreas, path);
			if (!hasPath) {
				return;
			}
		}

		// Fewer than two corners leaves no segment to steer along.
		if (path.corners.Length < 2) {
			return;
		}

		pathExists = true;
		Utils.DrawDebug(path, Color.white, Time.deltaTime * 3f);
		bool isFinal;
		// Steers toward the first corner at least half a ship length along the path, rather than
		// the path's start point.
		targetPosition = GetPointAlongPath(path, ShipController.Length / 2f, out isFinal);
		Vector3 directionVec = targetPosition - searchPosition;
		Vector3 direction = directionVec.normalized;
		float distance = directionVec.magnitude;

		// Both checks are needed: being close to an intermediate corner does not count as arrival.
		destinationReached = distance < stopDistance && isFinal;

		if (destinationReached) {
			ShipController.SetThrottle(0f);
			ShipController.SetRudder(0f);
		} else {
			// Separation runs first and local avoidance last. Avoidance can make speed negative,
			// which MoveToDirection turns into reverse throttle.
			ApplySeparation(ref direction, ref speed);
			ApplyLocalAvoidance(ref direction, ref speed);
			MoveToDirection(direction, speed);
		}
	}
	/// <summary>
	/// Returns a point at radius from the target on the ship's side of it, rotated TargetAngle
	/// about the vertical axis. The sign comes from which side of the ship the target lies on, and
	/// Mathf.Sign(0) is 1, so a target dead ahead counts as on the right. Example: target 100 units
	/// ahead, radius 20 gives a point 20 units from the target toward the ship, swung 30 degrees.
	/// </summary>
	public Vector3 GetNearestPositionAroundTarget(Transform targetTransform, float radius) {
		Vector3 relativePosition = (targetTransform.position - transform.position).normalized;
		float dot = Vector3.Dot(relativePosition, transform.right);
		float sign = Mathf.Sign(dot);
		Vector3 retPosition = targetTransform.position + Quaternion.AngleAxis(sign * TargetAngle, Vector3.up)
			* relativePosition * radius * -1f;
		return retPosition;
	}

	/// <summary>
	/// Rudder is the heading's dot with the ship's right, in the range -1 to 1. Throttle is the
	/// forward dot times speed only when the heading is ahead; a heading 90 degrees right gives
	/// throttle 0 and rudder 1. While stuck, the ship uses full reverse with the opposite rudder.
	/// </summary>
	public void MoveToDirection(Vector3 direction, float speed) {
		direction.Normalize();

		CheckStuck();

		float rudder = Vector3.Dot(direction, transform.right);
		if (_StuckPosition == null) {
			float forward = Vector3.Dot(direction, transform.forward);
			ShipController.SetThrottle(forward > 0f ? forward * speed : 0f);
			ShipController.SetRudder(rudder);
		} else {
			ShipController.SetThrottle(-1f);
			ShipController.SetRudder(-1f * Mathf.Sign(rudder));
		}
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Tries radii 10, 30 and 100 and returns the first hit. With no hit it returns the source
	/// unchanged, so the second CalculatePath sees the same target.
	/// </summary>
	private Vector3 SampleNavmeshPoint(Vector3 source) {
		NavMeshHit hit = new NavMeshHit();

		for (int i = 0; i < _TargetPositionDistances.Length; i++) {
			if (NavMesh.SamplePosition(source, out hit, _TargetPositionDistances[i], NavMesh.AllAreas)) {
				return hit.position;
			}
		}

		return source;
	}

	/// <summary>
	/// Subtracts segment lengths corner by corner and returns the first corner where the total
	/// reaches distance. With corners at 0, 4 and 10 along a line and distance 5, the first segment
	/// leaves 1 and the second leaves -5, so corner 2 is returned with isFinal true. A path shorter
	/// than distance returns its last corner.
	/// </summary>
	private Vector3 GetPointAlongPath(NavMeshPath path, float distance, out bool isFinal) {
		for (int i = 1; i < path.corners.Length; i++) {
			distance -= (path.corners[i - 1] - path.corners[i]).magnitude;
			if (distance <= 0f) {
				isFinal = (i == path.corners.Length - 1);
				return path.corners[i];
			}
		}
		isFinal = true;
		return path.corners[path.corners.Length - 1];
	}

	/// <summary>
	/// Samples once per second. The ship enters the stuck state if it moved less than 0.1 and a
	/// forward ray of two ship lengths hits a physical obstacle. It leaves that state once the ray
	/// is clear.
	/// </summary>
	private void CheckStuck() {
		// The first call only records a baseline time and position.
		if (_LastCheckTime == 0f) {
			_LastCheckTime = Time.timeSinceLevelLoad;
			_LastPosition = transform.position;
		}

		if (Time.timeSinceLevelLoad - _LastCheckTime < CheckStuckInterval) {
			return;
		}

		_LastCheckTime = Time.timeSinceLevelLoad;
		bool stopped = (_LastPosition - transform.position).magnitude < 0.1f;
		bool stucked = _StuckPosition != null;

		if (stopped || stucked) {
			bool raycast = Physics.Raycast(transform.position, transform.forward,
				ShipController.Length * 2f, Layers.Masks.PhysicalObstacles);

			if (stucked) {
				if (!raycast) {
					_StuckPosition = null;
					_LastCheckTime += TimeAfterUnstuck;
				}
			} else if (stopped && raycast) {
				_StuckPosition = transform.position;
				_LastCheckTime += TimeAfterStuck;
			}
		}

		_LastPosition = transform.position;
	}

	/// <summary>
	/// Each ship within SeparationRadius adds a push away weighted 1 - d/15; this ship itself, if
	/// listed, has zero offset and adds nothing. Example: one ship 5 ahead gives weight 0.667 and
	/// danger 0.667. The heading turns 0.3 toward the push, and speed is multiplied by clamp01(1 -
	/// 1 × 0.667 × 1.75), which is 0.
	/// </summary>
	private void ApplySeparation(ref Vector3 direction, ref float speed) {
		float danger = 0f;
		Vector3 normal = Vector3.zero;

		for (int i = 0; i < ShipController.ActiveShips.Count; ++i) {
			ShipController ship = ShipController.ActiveShips[i];
			Vector3 relative = ship.transform.position - transform.position;

			float distanceSqr = relative.sqrMagnitude;

			if (distanceSqr < SeparationRadius * SeparationRadius) {
				normal -= relative.normalized * (1f - Mathf.Sqrt(distanceSqr) / SeparationRadius);
			}
		}

		danger = Mathf.Clamp01(normal.magnitude);
		normal = normal.normalized;
		direction = Vector3.Slerp(direction, normal, danger * SeparationSteerIntensity);
		speed *= Mathf.Clamp01(1f - Mathf.Clamp01(-Vector3.Dot(transform.forward, normal)) * danger * SeparationStopIntensity);
	}

	/// <summary>
	/// The hit normal is flattened to the horizontal plane. The speed factor is (1 - danger) × 2 -
	/// 1: 1 at danger 0, 0 at 0.5, -1 (reverse) at 1. The heading turns up to halfway toward the
	/// normal. With no hit, danger 0 leaves both speed and heading unchanged.
	/// </summary>
	private void ApplyLocalAvoidance(ref Vector3 direction, ref float speed) {
		Vector3 normal = Vector3.zero;
		float danger = 0f;
		var pingHit = PingSensor();
		normal = Vector3.Normalize(Vector3.Scale(pingHit.Normal, new Vector3(1f, 0f, 1f)));
		danger = pingHit.Danger;
		speed *= ((1f - danger) * 2f - 1f);
		direction = Vector3.Slerp(direction, normal, danger / 2f);
	}
	/// <summary>
	/// Sphere-casts forward with the ship's width as radius. Danger is 1 - hit distance / cast
	/// length, so a hit at 15 of 60 gives 0.75. A moving rigidbody adds half of its clamped
	/// opposing-velocity term: head-on traffic raises danger and traffic going the same way lowers
	/// it.
	/// </summary>
	private PingHit PingSensor() {
		var ray = new Ray(transform.position, transform.forward);
		float velocityLen = ShipController.Speed;
		float rayLen = velocityLen * HitPredictionTime;
		RaycastHit hit;
		if (Physics.SphereCast(ray, ShipController.Width, out hit, rayLen, Layers.Masks.PhysicalObstacles)) {
			float danger = 1f - hit.distance / rayLen;
			float speedDanger = 0f;
			if (hit.rigidbody != null) {
				speedDanger = Mathf.Clamp(-Vector3.Dot(hit.rigidbody.velocity, ShipController.Velocity) / Mathf.Abs(velocityLen), -1f, 1f);
			}
			danger = Mathf.Clamp01(danger + speedDanger * 0.5f);
			return new PingHit() {
				Normal = hit.normal,
				Danger = danger,
			};
		}
		return new PingHit() {
			Normal = Vector3.zero,
			Danger = 0f,
		};
	}

	#endregion

	#region Private structs

	private struct PingHit {
		public Vector3 Normal;
		public float Danger;
	}

	#endregion
}
