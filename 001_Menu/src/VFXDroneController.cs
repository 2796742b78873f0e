/*
 * Flies a hover drone by a per-frame physics loop: targets are read from a predicted position,
 * throttles ease toward them, become lift and move forces, and gravity plus force are integrated
 * into Velocity and then position. The result then tilts and turns child transforms and stretches
 * the thrust visual. Private fields carry each step's output to the next step within a frame and
 * into later frames, so the call order in Update matters. The object's first child must be the
 * tilt root and that child's first child the turn root.
 */
using UnityEngine;

public class VFXDroneController : MonoBehaviour
{
    /// <summary>
    /// Seconds of current velocity used to predict where the drone will be when picking throttles.
    /// </summary>
    public const float PredictionTime = 0.5f;

    public const float TurnPredictionTime = 1.85f;
    public const float MovePredictionTime = 2.5f;

    /// <summary>
    /// Height gap at which lift throttle saturates; a gap of 0.875 gives throttle 0.5.
    /// </summary>
    public const float MaxLiftDistance = 1.75f;
    public const float MaxMoveDistance = 1.75f;

    public const float MaxTurnDistance = 170f;
    public const float MaxTiltDistance = 25f;

    public const float MaxRollAngle = 5.0f;
    public const float MaxMoveAngle = 25f;

    public Vector3 Velocity { get; private set; }
    public Vector3 AngularVelocity { get; private set; }


    public Vector3 TargetMovePosition;
    public Vector3 TargetViewPosition;

    public float Gravity;
    public float LiftPower;
    public float MovePower;

    public float LiftThrottleDamping;
    public float MoveThrottleDamping;

    public float TiltAnimationSmoothing;
    public float TurnAnimationSmoothing;

    public Transform ThrustView;
    public float ThrustMult;

    private float _TargetLiftThrottle;
    private Vector3 _TargetMoveThrottle;

    private float _CurrentLiftThrottle;
    private Vector3 _CurrentMoveThrottle;

    private Vector3 _LiftForce;
    private Vector3 _MoveForce;
    private Vector3 _CurrentForce;

    private Transform _TiltRoot;
    private Transform _TurnRoot;

    private Vector3 _TiltVelocity;

    private float _TargetAngle;
    private float _CurrentAngle;
    private float _AngleVelocity;

    /// <summary>
    /// Caches the tilt and turn roots; turning happens inside the tilt, so yaw is applied on top of
    /// the tilted frame.
    /// </summary>
    private void Start()
    {
        _TiltRoot = transform.GetChild(0);
        _TurnRoot = _TiltRoot.GetChild(0);
    }

    /// <summary>
    /// AI and input must run before force, and force before velocity, because each reads what the
    /// previous step stored this frame.
    /// </summary>
    void Update()
    {
        UpdateAI();

        UpdateInput();
        UpdateForce();

        UpdateVelocity();
        UpdatePosition();

        UpdateAnimation();

        UpdateVFX();
    }

    /// <summary>
    /// Every 5 seconds picks a new move target in a box: x and z in [-5, 5], y in [5, 6.25], since
    /// y becomes 1 to 1.25 before scaling by 5.
    /// </summary>
    private System.Collections.IEnumerator UpdateTargetPointTask()
    {
        while (true)
        {
            yield return new WaitForSeconds(5f);

            Vector3 randomBox = new Vector3(
                    Random.value,
                    Random.value,
                    Random.value
                );
            randomBox.x = randomBox.x * 2 - 1;
            randomBox.z = randomBox.z * 2 - 1;
            randomBox.y = randomBox.y * 0.25f + 1;

            TargetMovePosition = randomBox * 5;
        }
    }
    
    /// <summary>
    /// Green sphere marks the move target, yellow the view target, blue the world forward ray, and
    /// the green ray the target yaw.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(TargetMovePosition, 0.1f);
        
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(TargetViewPosition, 0.1f);

        Gizmos.color = Color.blue;
        Gizmos.DrawRay(transform.position, Vector3.forward);
        
        Gizmos.color = Color.green;
        Gizmos.DrawRay(transform.position, Quaternion.Euler(new Vector3(0, _TargetAngle, 0)) * Vector3.forward);
    }

    private void UpdateAI()
    {
        UpdateThrottle();
    }

    private void UpdateThrottle()
    {
        // Looks PredictionTime seconds ahead so throttle reacts to where the drone is heading, not
        // just where it is.
        Vector3 position = transform.position + Velocity * PredictionTime;
        float columnHeight = position.y;
        Vector3 groundPosition = Vector3.Scale(position, new Vector3(1, 0, 1));
        
        Vector3 prediction = Vector3.Scale(TargetMovePosition, new Vector3(1, 0, 1));

        float liftHeightOffset = TargetMovePosition.y - columnHeight;
        // Only upward gaps give lift: at predicted height 2 and target 3 the throttle is 1/1.75 ≈
        // 0.57, while being above the target gives 0 and leaves gravity to pull it down.
        float liftHeightNorm = Mathf.Clamp(liftHeightOffset, 0, MaxLiftDistance) / MaxLiftDistance;
        _TargetLiftThrottle = Mathf.Clamp(liftHeightNorm, -1, 1);

        Vector3 moveHeightOffset = (prediction - groundPosition);
        float moveHeightLength = moveHeightOffset.magnitude;
        // Horizontal distance is capped at MaxMoveDistance, so throttle runs from 0 to 1; at 0.875
        // units away it is 0.5, and at the target the normalized zero vector yields zero throttle.
        Vector3 previewMoveDirection = moveHeightOffset.normalized;
        float moveHeightNorm = Mathf.Clamp(moveHeightLength, -MaxMoveDistance, MaxMoveDistance) / MaxMoveDistance;
        _TargetMoveThrottle = previewMoveDirection * moveHeightNorm;
    }

    private void UpdateInput()
    {
        // Lerp clamps its factor to [0, 1]; with damping 5 and a 0.02 s frame, 10% of the gap
        // closes each frame, and large damping times deltaTime snaps straight to the target.
        _CurrentLiftThrottle = Mathf.Lerp(
            _CurrentLiftThrottle,
            _TargetLiftThrottle,
            Time.deltaTime * LiftThrottleDamping);

        _CurrentMoveThrottle = Vector3.Lerp(
            _CurrentMoveThrottle,
            _TargetMoveThrottle,
            Time.deltaTime * MoveThrottleDamping);
    }

    private void UpdateForce()
    {
        // Lift pushes along the drone's own up axis, so a tilted transform redirects lift; move
        // force is in world space.
        _LiftForce = transform.up * LiftPower * _CurrentLiftThrottle;
        _MoveForce = _CurrentMoveThrottle * MovePower;

        _CurrentForce = _LiftForce + _MoveForce;
    }

    private void UpdateVelocity()
    {
        // Gravity and force both add to Velocity scaled by deltaTime; nothing here removes speed.
        ApplyGravity();
        ApplyForce();
    }

    private void UpdatePosition()
    {
        // Moves using the velocity just updated this frame.
        transform.position += Velocity * Time.deltaTime;
    }

    private void UpdateAnimation()
    {
        float totalPower = LiftPower + MovePower;
        float currentPower = _CurrentForce.magnitude;
        // Blends world up toward the force by the share of total available power in use; at half
        // power the tilt sits halfway between up and the force before normalizing.
        Vector3 desiredTilt = Vector3.Lerp(Vector3.up, _CurrentForce, currentPower / totalPower).normalized;

        // SmoothDamp keeps tiltVelocity between frames so the tilt eases instead of snapping.
        _TiltRoot.up = Vector3.SmoothDamp(_TiltRoot.up, desiredTilt, ref _TiltVelocity, TiltAnimationSmoothing);

        Vector3 groundPrediction =Vector3.Scale(TargetMovePosition - transform.position, new Vector3(1, 0, 1));
        float groundPredictionLength = groundPrediction.magnitude;
        // Beyond 3 units horizontally the drone faces its move target; closer in, it faces the
        // view target.
        bool isFarFromTargetPoint = groundPredictionLength > 3;

        if (isFarFromTargetPoint)
        {
            Vector3 dirToTargetPoint = groundPrediction.normalized;
            // Signed yaw from world forward around up, in the range -180 to 180 degrees.
            _TargetAngle = Vector3.SignedAngle(Vector3.forward, dirToTargetPoint, Vector3.up);
        }
        else
        {
            Vector3 dirToView = Vector3.Scale(TargetViewPosition - transform.position, new Vector3(1, 0, 1)).normalized;
            _TargetAngle = Vector3.SignedAngle(Vector3.forward, dirToView, Vector3.up);
        }

        // SmoothDampAngle takes the short way across the ±180 wrap, so 170 to -170 turns 20
        // degrees, not 340.
        _CurrentAngle = Mathf.SmoothDampAngle(_CurrentAngle, _TargetAngle, ref _AngleVelocity, TurnAnimationSmoothing);

        // Only the local Y rotation of the turn root is set, leaving tilt to the parent.
        _TurnRoot.localEulerAngles = Vector3.up * _CurrentAngle;
    }

    private void UpdateVFX()
    {
        // Thrust length follows force magnitude plus a noise flicker of roughly 0 to 5, all scaled
        // by ThrustMult.
        ThrustView.localScale =
            new Vector3(1, (_CurrentForce.magnitude + Mathf.PerlinNoise(0, Time.timeSinceLevelLoad * 15) * 5) * ThrustMult, 1);
    }

    private void ApplyGravity()
    {
        Velocity += Gravity * Vector3.down * Time.deltaTime;
    }

    private void ApplyForce()
    {
        Velocity += _CurrentForce * Time.deltaTime;
    }
}
