/*
 * Base for airborne projectiles that can be shot down. Each enabled instance joins a shared static
 * list and gets full health. Damage that takes health to zero or below kills the projectile.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirProjectile : Projectile, IDamagable
{
    #region Public Static Fields
    /// <summary>
    /// Holds every currently enabled instance: OnEnable adds it and OnDisable removes it.
    /// </summary>
    public static List<AirProjectile> ActiveJets = new List<AirProjectile>();
    #endregion

    #region Public Fields
    [Header("Movement")]
    public float StartSpeed;
    [Header("Vitality")]
    public float MaxHealth = 150f;
    public float MaxSpeed = 35f;
    public float ThrustAcceleration = 0.5f;
    #endregion

    #region Public Properties
    public float Speed { get; protected set; }

    public float Health { get; protected set; }
    #endregion

    #region Protected Methods
    protected override void OnEnable()
    {
        base.OnEnable();
        ActiveJets.Add(this);
        // Health is reset on every enable, so a reused instance starts at MaxHealth again.
        Health = MaxHealth;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        ActiveJets.Remove(this);
    }

    protected override void SimulateStep(float deltaTime)
    {
    }
    #endregion

    #region IDamagable
    public virtual void ApplyDamage(Damage damage)
    {
        Health -= damage.Ammount;
        if (Health <= 0f)
        {
            KillProjectile();
        }
    }
    #endregion
}
