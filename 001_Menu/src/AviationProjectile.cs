/*
 * A carrier aircraft that flies out to a ship, damages it when it gets there, then flies back to
 * its base and deactivates. Update accelerates toward MaxSpeed and turns the body toward the
 * direction from GetTargetDirection at a limited rate. It also banks the child view model and
 * raycasts each step for damagable hits before moving. GetTargetDirection switches between three
 * modes: climb away while too close, attack at cruise altitude, and return. Target must be
 * assigned before the object is enabled; otherwise OnEnable sets up none of the flight state.
 */
using System.Collections.Generic;
using UnityEngine;

public class AviationProjectile : AirProjectile
{
    #region Public Fields

    /// <summary>
    /// The relative to Earth flight attitude for this projectile.
    /// </summary>
    public const float FlightAltitude = 15f;

    /// <summary>
    /// The distance to the target that the projectile will start going into in a straight line.
    /// </summary>
    public const float SteerDistance = 35f;

    [Header("Steering")]
    public float SteerAcceleration = 0.45f;

    public float SeparationSteerIntensity = 0.1f;
    public float AltitudeSteerIntensity = 0.1f;

    [Header("Trajectory")]
    public float AltitudePerDistance = 0.2f;

    public float SeparationRadius = 2f;

    #endregion Public Fields

    #region Public Properties

    public ShipController Target { get; set; }

    public Transform Base { get; set; }

    #endregion Public Properties

    #region Private Fields

    private Vector3 _Velocity;
    private Transform _View;
    private Transform _CurrentTarget;
    private bool _ReturningToBase = false;
    private bool _TargetTooClose = false;

    #endregion Private Fields

    #region Protected Methods

    protected override void OnEnable()
    {
        base.OnEnable();

        if (Target != null)
        {
            AviationController.ActiveAviation.Add(this);
            Speed = StartSpeed;
            _View = transform.GetChild(0);
            _View.localRotation = Quaternion.identity;
            _CurrentTarget = Target.transform;
            _ReturningToBase = false;
            // Starting within SteerDistance (35) of the target selects climb-away mode, so the
            // plane holds its heading until it is more than 35 units away before turning in.
            _TargetTooClose = (transform.position - Target.transform.position).magnitude < SteerDistance;
            // Instances are reused, so trails are cleared to avoid a streak from the previous
            // flight's end to the new start.
            GetComponentsInChildren<TrailRenderer>().ForEach(a => a.Clear());
        }
    }

    protected override void OnDisable()
    {
        // Runs even when OnEnable skipped registration; List.Remove then returns false and changes
        // nothing.
        AviationController.ActiveAviation.Remove(this);
        base.OnDisable();
    }

    protected override void Update()
    {
        base.Update();

        // Thrust is added once per frame and shrinks as Speed nears MaxSpeed: with 0.5 and 35,
        // Speed 0 gains 0.5 and Speed 17.5 gains 0.25, so Speed approaches 35 without passing it.
        Speed += ThrustAcceleration * (1f - Speed / MaxSpeed);

        Vector3 forward = transform.forward;
        _Velocity = forward * Speed;
        Vector3 targetDirection = GetTargetDirection();
        Quaternion wantedRotation = Quaternion.LookRotation(targetDirection, Vector3.up);

        // The turn rate grows with how far off course the plane is, because the angle is divided
        // by SteerDistance. It is full at 35 degrees or more and halved at 17.5; at full speed
        // that is 0.45 × 57.3 ≈ 25.8 degrees per second.
        float directionAdjustment = Mathf.Clamp01(Quaternion.Angle(transform.rotation, wantedRotation) / SteerDistance);
        Quaternion wantedView = Quaternion.RotateTowards(
            transform.rotation,
            wantedRotation,
            SteerAcceleration * Mathf.Rad2Deg * (Speed / MaxSpeed) * directionAdjustment * Time.deltaTime);
        transform.rotation = wantedView;

        // Only the child view banks: up to 85 degrees, its sign set by which side the target
        // direction lies on, scaled by speed and eased in at 25 × deltaTime.
        _View.localRotation = Quaternion.Lerp(_View.localRotation, 
            Quaternion.Euler(0f, 0f, 
                -Vector3.Dot(targetDirection, transform.right) * (Speed / MaxSpeed) * 85f),
            Time.deltaTime * 25f);

        Vector3 step = _Velocity * Time.deltaTime;
        Vector3 hitPoint = transform.position + step;

        // The step is raycast before moving, so colliders between the old and new position are
        // found. Hits on the instigator's own hierarchy, or on colliders without an IDamagable,
        // are ignored.
        Ray stepRay = new Ray(transform.position, step);
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(stepRay, out hit, step.magnitude, Layers.Masks.Damagable)
            && !hit.transform.IsChildOf(ProjectileDamage.Instigator.transform))
        {
            IDamagable result = hit.transform.GetComponent<IDamagable>();
            if (result != null)
            {
                ProjectileDamage.Position = hit.point;
                ProjectileDamage.Normal = hit.normal;

                PerformHit(result);
            }
        }

        // Dropping below y 0 ends the flight with a hit on no target.
        if (hitPoint.y < 0f)
        {
            PerformHit(null);
        }

        transform.position = hitPoint;
    }

    /// <summary>
    /// Performs steering behavior for jet projectile.
    /// </summary>
    /// <returns>Returns direction to steer towards.</returns>
    private Vector3 GetTargetDirection()
    {
        // Climb-away mode holds the current horizontal heading and only corrects altitude until
        // the target is farther than SteerDistance.
        if (_TargetTooClose)
        {
            float distSqr = (_CurrentTarget.position - transform.position).sqrMagnitude;
            if (distSqr > (SteerDistance * SteerDistance))
            {
                _TargetTooClose = false;
            }

            // Altitude error as a fraction of FlightAltitude, used as the radians RotateTowards
            // may tilt toward up. At y 0 it tilts 1 radian up and at 15 not at all; above 15 the
            // negative value tilts away from up.
            float altitudeDiff = (FlightAltitude - transform.position.y) / FlightAltitude;

            Vector3 normalizedResult = Vector3.RotateTowards(
                Vector3.Scale(transform.forward, new Vector3(1f, 0f, 1f)),
                Vector3.up, altitudeDiff, 0f);

            return normalizedResult;
        }

        if (!_ReturningToBase)
        {
            // Aims at the target at the plane's own height, so the direction is horizontal and
            // only the altitude term sets the climb.
            Vector3 targetPosition = new Vector3(_CurrentTarget.position.x, transform.position.y, _CurrentTarget.position.z);
            Vector3 toTarget = targetPosition - transform.position;

            float altitudeDiff = (FlightAltitude - transform.position.y) / FlightAltitude;

            float frameDist = toTarget.magnitude;
            Vector3 normalizedResult = toTarget / frameDist;
            // Coming within 2 horizontal units counts as the attack: damage is dealt, the mode
            // switches to returning and the current target becomes Base.
            if (frameDist < 2f)
            {
                _ReturningToBase = true;
                _CurrentTarget = Base;
                Target.ApplyDamage(ProjectileDamage);

                // Measured to the attacked ship, so climb-away mode can take over again before the
                // turn home.
                _TargetTooClose = (transform.position - Target.transform.position).magnitude < SteerDistance;
            }

            normalizedResult = Vector3.RotateTowards(normalizedResult, Vector3.up, altitudeDiff, 0f);

            return normalizedResult;
        }
        else
        {
            Vector3 targetPosition = _CurrentTarget.position;
            Vector3 toTarget = targetPosition - transform.position;
            float frameDist = toTarget.magnitude;
            // Cruise altitude blends down to the base's height near the end: the weight d²/1750 is
            // 1 from about 41.8 units, while at 20 units it is 400/1750 ≈ 0.23.
            float wantedAltitude = Mathf.Lerp(_CurrentTarget.position.y, FlightAltitude, Mathf.Clamp01(frameDist * frameDist / 1750f));
            float altitudeDiff = (wantedAltitude - transform.position.y) / wantedAltitude;
            Vector3 normalizedResult = toTarget / frameDist;

            // Arriving within 2 units of Base deactivates the plane.
            if (frameDist < 2f)
            {
                gameObject.SetActive(false);
            }

            normalizedResult = Vector3.RotateTowards(normalizedResult, Vector3.up, altitudeDiff, 0f);

            return normalizedResult;
        }
    }

    #endregion Protected Methods

    #region IDamagable

    public override void ApplyDamage(Damage damage)
    {
        base.ApplyDamage(damage);
        // The base damage runs first, so Health already includes this hit; the ship-hit particle
        // plays when it has reached zero or below.
        if (Health <= 0f)
        {
            ParticleEffect destructionParticle = VisualEffect.GetEffect<ParticleEffect>("ShipHit");
            destructionParticle.transform.position = transform.position;
            destructionParticle.Play();
        }
    }

    #endregion IDamagable
}
