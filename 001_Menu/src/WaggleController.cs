/*
 * Advances a repeating phase in FixedUpdate and ramps the current force toward ForceWaggle.
 * SetWaggle turns the phase into a sine value and applies it as torque to the given rigidbody
 * around its local x and z axes.
 */
using System;
using UnityEngine;

public class WaggleController : SingletonBehaviour<WaggleController>
{
    #region Editor fields

    [Header("Periodicity Waggle")]
    [Range(0.1f, 20)]
    public float PeriodicityWaggle = 5;

    [Header("Time of Acceleration and deceleration ForceWaggle")]
    [Range(0.1f, 5)]
    public float AccelerationTime = 2;

    [Header("Force that affects ship")]
    [Range(0, 3)] public float ForceWaggle = 0.4f;

    #endregion

    #region Private fields

    [HideInInspector]
    public float HalfPeriodicityWaggle;
    private float _CurrentForceWaggle;
    private float _WaggleDelta;

    #endregion

    #region Lifecycle methods

    protected override void Awake()
    {
        base.Awake();
        // Computed once in Awake, so later changes to PeriodicityWaggle do not affect the period.
        HalfPeriodicityWaggle = PeriodicityWaggle / 2;
    }

    private void FixedUpdate()
    {
        _WaggleDelta += Time.fixedDeltaTime;
        // The phase wraps from +half to -half. With period 5 it runs from -2.5 to 2.5, which is
        // one full sine cycle in SetWaggle.
        _WaggleDelta = _WaggleDelta >= HalfPeriodicityWaggle ? -HalfPeriodicityWaggle : _WaggleDelta;

        // Below ForceWaggle the force rises by ForceWaggle*dt/AccelerationTime per step. With
        // ForceWaggle 0.4, AccelerationTime 2 and dt 0.02, that is +0.004 per step, reaching 0.4
        // after 100 steps (2 s). At or above the target it drops by dt/AccelerationTime, so it
        // hovers around ForceWaggle.
        _CurrentForceWaggle = ForceWaggle - _CurrentForceWaggle > 0
                                ? _CurrentForceWaggle + ForceWaggle * Time.fixedDeltaTime / AccelerationTime
                                : _CurrentForceWaggle - Time.fixedDeltaTime / AccelerationTime;
    }

    #endregion

    #region Public methods

    public void SetWaggle(Rigidbody rigidbody)
    {
        if (rigidbody == null)
        {
            return;
        }

        // The argument spans -PI to PI over one period.
        var funcWaggle = Mathf.Sin(_WaggleDelta / HalfPeriodicityWaggle * Mathf.PI);
        // The y torque is scaled by float.Epsilon, so it is effectively zero. VelocityChange
        // applies the torque regardless of mass.
        rigidbody.AddRelativeTorque(funcWaggle * _CurrentForceWaggle,
                                funcWaggle * float.Epsilon,
                                funcWaggle * _CurrentForceWaggle,
                                ForceMode.VelocityChange);

    }

    #endregion
}
