/*
 * An air-launched rocket that flies to a fixed world point along an altitude profile and can be
 * shot down. OnEnable records the horizontal launch distance and attaches a pooled trail. Update
 * accelerates toward MaxSpeed, eases its heading toward GetSteerDirection, and raycasts the step
 * for damagable hits or water before moving. KillProjectile releases the trail and plays a
 * destruction effect only when health has run out.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketProjectile : AirProjectile
{
    #region Public Static Members

    public const float MinAltitude = 0f;
    public const float MaxAltitude = 10f;
    
    #endregion

    #region Public Fields

    [Header("Steering")]
    public float SteerAcceleration = 0.45f;

    public float SeparationSteerIntensity = 0.1f;
    public float AltitudeSteerIntensity = 0.1f;
    public float AltitudePerDistance = 0.2f;
    public float SeparationRadius = 2f;

    [Header("Trajectory")]
    public AnimationCurve AltitudeGraph;

    #endregion Public Fields

    #region Private Members

    private bool _HitTarget;
    private float _InitialDist;
    private float _MaxAltitude;
    private Vector3 _Velocity;
    private TrailEffect _RocketTrail;

    #endregion Private Members

    #region Public Properties

    public Vector3 Target { get; set; }

    public List<RocketProjectile> RocketPack { get; set; }

    #endregion Public Properties

    #region Public Methods

    public override void KillProjectile()
    {
        if (_RocketTrail != null)
        {
            _RocketTrail.Detach();
        }
        if (Health <= 0f)
        {
            SpritesheetEffect destructionParticle = VisualEffect.GetEffect<SpritesheetEffect>("RocketDestroy");
            destructionParticle.transform.position = transform.position;
            destructionParticle.Play();
        }
        base.KillProjectile();
    }

    public override void PerformHit(IDamagable target)
    {
        ProjectileDamage.EffectType = EffectType.Big;
        ProjectileDamage.WeaponType = WeaponType.Secondary;

        base.PerformHit(target);
    }

    #endregion Public Methods

    #region Protected Methods

    protected override void OnEnable()
    {
        base.OnEnable();

        // A Target of exactly Vector3.zero counts as unset, so the rocket is not registered and no
        // trail or launch distance is prepared.
        if (Target != Vector3.zero)
        {
            RocketController.ActiveRockets.Add(this);
            Speed = StartSpeed;
            _HitTarget = false;
            Vector3 diffNoAlt = transform.position - Target;
            diffNoAlt.y = 0f;
            _InitialDist = diffNoAlt.magnitude;
            _RocketTrail = VisualEffect.GetEffect<TrailEffect>("RocketTrail");
            _RocketTrail.Attach(transform);
            _RocketTrail.Play();
        }
    }

    protected override void OnDisable()
    {
        RocketController.ActiveRockets.Remove(this);
        base.OnDisable();
    }

    protected override void Update()
    {
        base.Update();

        Speed += ThrustAcceleration * (1f - Speed / MaxSpeed);

        // The heading eases toward the steer direction by a slerp fraction of deltaTime ×
        // SteerAcceleration × Speed/MaxSpeed, for example 0.016 × 0.45 × 1 ≈ 0.007 per frame, so
        // turning is gradual and slower at low speed.
        Vector3 steerDirection = Vector3.Slerp(transform.forward, GetSteerDirection(), Time.deltaTime * SteerAcceleration * (Speed / MaxSpeed));
        _Velocity = steerDirection * Speed;
        transform.forward = _Velocity;

        Vector3 step = _Velocity * Time.deltaTime;
        Vector3 hitPoint = transform.position + step;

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

        if (hitPoint.y < 0f)
        {
            ProjectileDamage.Position = transform.position;
            PerformHit(WaterPlane.Instance);
        }

        transform.position = hitPoint;
    }

    #endregion Protected Methods

    #region Private Methods

    private Vector3 GetSteerDirection()
    {
        Vector3 targetDiff = Target - transform.position;
        float frameDist = Vector3.Scale(targetDiff, new Vector3(1f, 0f, 1f)).magnitude;
        // remainingFraction falls from 1 at launch to 0 over the target, and drives both the
        // altitude profile and how strongly altitude is corrected.
        float remainingFraction = frameDist / _InitialDist;
        // The curve value is scaled by the launch distance and capped at MaxAltitude 10: with 100
        // units and a curve value of 0.05 the wanted height is 5.
        float wantedAltitude = Mathf.Min(AltitudeGraph.Evaluate(remainingFraction) * _InitialDist, MaxAltitude);
        float altitudeError = wantedAltitude - transform.position.y;
        // targetDiff keeps its vertical part but is divided by the horizontal distance, so before
        // normalizing the up component is the height gap per horizontal unit.
        Vector3 resultDirection = targetDiff / frameDist;
        // The altitude correction fades as the rocket closes in: an error of 4, intensity 0.1 and
        // fraction 0.5 add 0.2 upward.
        resultDirection += Vector3.up * altitudeError * AltitudeSteerIntensity * remainingFraction;
        
        return resultDirection.normalized;
    }

    private Vector3 GetSeparation(float fraction)
    {
        float pushStrength = 0f;
        Vector3 cumulativeVector = Vector3.zero;
        for (int i = 0; i < RocketPack.Count; i++)
        {
            if (RocketPack[i] != this)
            {
                Vector3 diff = RocketPack[i].transform.position - transform.position;
                float dist = diff.magnitude;
                // Each other rocket in RocketPack pushes with weight 1 − dist / (SeparationRadius
                // × (fraction + 0.5)). With radius 2 and fraction 1 the reach is 3, so a neighbor
                // 1 unit away weighs about 0.67.
                cumulativeVector -= (diff / dist) * (1f - (dist / (SeparationRadius * (fraction + 0.5f))));
            }
        }
        pushStrength = Mathf.Clamp01(cumulativeVector.magnitude);
        cumulativeVector = cumulativeVector.normalized;

        return cumulativeVector * pushStrength * SeparationSteerIntensity;
    }

    #endregion Private Methods
}
