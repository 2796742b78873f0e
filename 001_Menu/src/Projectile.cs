using UnityEngine;

/// <summary>
/// A pooled shot. PerformShot poses and arms an inactive instance from ProjectilePool and then
/// enables it; it flies in SimulateStep until it hits or outlives LifeTime, and deactivating it
/// hands it back to the pool.
/// </summary>
public abstract class Projectile : MonoBehaviour
{
    #region Public Fields

    /// <summary>
    /// Seconds of flight, counted on the server clock from the shot, before the projectile retires.
    /// </summary>
    public float LifeTime = 10f;

    #endregion Public Fields

    #region Private Fields

    private float _Age;

    #endregion Private Fields

    #region Public Properties

    public Damage ProjectileDamage { get; private set; }

    /// <summary>
    /// Position of the projectile in its salvo (fire pivot or rocket index).
    /// </summary>
    public int PackIndex { get; set; }

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Pose and damage are set before the object is enabled, because subclasses read them in
    /// OnEnable. The age starts at the time passed since shotTimeStamp; catchUp also flies that
    /// time at once, so a shot received late is where the shooter sees it.
    /// </summary>
    public void PerformShot(Vector3 position, Quaternion rotation, Damage damage, int shotTimeStamp, bool catchUp)
    {
        transform.position = position;
        transform.rotation = rotation;
        ProjectileDamage = damage;
        _Age = (PhotonNetwork.ServerTimestamp - shotTimeStamp) / 1000f;

        gameObject.SetActive(true);

        if (catchUp)
        {
            SimulateStep(_Age);
        }
    }

    /// <summary>
    /// The target is null for a hit that damages nothing.
    /// </summary>
    public virtual void PerformHit(IDamagable target)
    {
        if (target != null)
        {
            target.ApplyDamage(ProjectileDamage);
        }
        KillProjectile();
    }

    /// <summary>
    /// An inactive projectile is free for the pool's next shot.
    /// </summary>
    public virtual void KillProjectile()
    {
        gameObject.SetActive(false);
    }

    #endregion Public Methods

    #region Protected Methods

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void Update()
    {
        _Age += Time.deltaTime;
        // Retired before stepping, so a projectile is never killed twice in one frame.
        if (_Age > LifeTime)
        {
            KillProjectile();
            return;
        }
        SimulateStep(Time.deltaTime);
    }

    protected abstract void SimulateStep(float deltaTime);

    #endregion Protected Methods
}
