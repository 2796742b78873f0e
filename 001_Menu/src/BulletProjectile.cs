/*
 * A ballistic bullet that starts at Speed along its facing when enabled. Each simulation step it
 * raycasts the step for damagable hits and treats falling below y 0 as a water hit. It then moves,
 * turns to face its velocity, and loses Gravity × deltaTime of upward speed.
 */
using UnityEngine;

public class BulletProjectile : Projectile
{
    #region Public Fields

    public float Speed = 35f;
    public float Gravity = 5f;

    #endregion Public Fields

    #region Private Fields

    private Vector3 _Velocity;

    #endregion Private Fields

    #region Public Methods

    public override void PerformHit(IDamagable target)
    {
        // Only the bullet from pack index 0 gets the big hit effect; bullets from other pivots use
        // the small one.
        ProjectileDamage.EffectType = PackIndex == 0 ? EffectType.Big : EffectType.Small;
        ProjectileDamage.WeaponType = WeaponType.Main;

        base.PerformHit(target);
    }

    #endregion Public Methods

    #region Protected Methods

    protected override void OnEnable()
    {
        base.OnEnable();
        _Velocity = transform.forward * Speed;
        // Pooled bullets are reused, so trails are cleared to avoid drawing from the previous
        // position.
        GetComponentsInChildren<TrailRenderer>().ForEach(a => a.Clear());
    }

    protected override void SimulateStep(float deltaTime)
    {
        Vector3 step = _Velocity * deltaTime;
        Vector3 hitPoint = transform.position + step;

        Ray stepRay = new Ray(transform.position, step);
        RaycastHit hit;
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
            // Water hits record the position before this step, since there is no raycast point.
            ProjectileDamage.Position = transform.position;
            PerformHit(WaterPlane.Instance);
        }

        transform.position = hitPoint;
        // Aligning before gravity is applied makes the bullet face the velocity it just moved
        // with.
        AllignDirection(_Velocity);
        _Velocity -= Gravity * Vector3.up * deltaTime;
    }

    #endregion Protected Methods

    #region Private Methods

    private void AllignDirection(Vector3 velocity)
    {
        transform.rotation = Quaternion.LookRotation(velocity, Vector3.up);
    }

    #endregion Private Methods
}
