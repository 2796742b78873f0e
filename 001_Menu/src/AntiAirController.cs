/*
 * Anti-air point defence for a ship. It picks the first hostile rocket in range, or else the first
 * hostile aircraft, and fires particle bullets at a point ahead of it from each gun in turn. Only
 * some shots apply damage, and that damage lands after the bullet's flight time. Target tracking,
 * firing cadence and reachability come from SecondaryWeaponController and Weapon. Start must run
 * after the base Start, because the bullet lifetime and damage record use the range and Damage
 * value that the base sets up.
 */
using System.Collections;
using System.Collections.Generic;
using Photon;
using System;
using System.Linq;
using UnityEngine;

public class AntiAirController : SecondaryWeaponController<AntiAirWeapon, AirProjectile>
{
    public ParticleSystem BulletsPS;

    private int _WeaponIndex;
    private float _Speed;
    private float _LifeTime;
    private Damage _Damage;

    protected override void Start()
    {
        base.Start();
        // The prefab reference is replaced by a child instance, so bullets are emitted from this
        // ship's own copy.
        BulletsPS = Instantiate(BulletsPS, transform);
        _Speed = BulletsPS.main.startSpeed.constant;
        // Flight time to cover the full reach, e.g. a radius of 25 at speed 50 gives 0.5 s.
        _LifeTime = ReachabilityRadius / _Speed;
        _Damage = new Damage(Damage, null) { Instigator = Owner, WeaponType = WeaponType.AntiAir };
    }

    protected override AirProjectile GetTargetSelection()
    {
        // Rockets are checked before aircraft, so a reachable hostile rocket is chosen first.
        var target = RocketController.ActiveRockets.FirstOrDefault(a => CheckTargetReachability(a) && CheckTargetHostile(a));

        if (target != null)
        {
            return target;
        }

        var aviationTarget = AviationController.ActiveAviation.FirstOrDefault(a => CheckTargetReachability(a) && CheckTargetHostile(a));

        if (aviationTarget != null)
        {
            return aviationTarget;
        }

        return null;
    }

    [PunRPC]
    protected override void PerformShotRPC(int shotTimeStamp)
    {
        // Aims ahead along the target's heading, by the distance it travels in three quarters of
        // the flight time.
        var targetPos = Target.transform.position + Target.transform.forward * Target.Speed * _LifeTime * 0.75f;
        var direction = targetPos - Weapons[_WeaponIndex].transform.position;
        var dir = direction.normalized;

        var emitParams = new ParticleSystem.EmitParams
        {
            position = Weapons[_WeaponIndex].transform.position,
            velocity = dir * _Speed,
            startLifetime = _LifeTime
        };

        BulletsPS.Emit(emitParams, 1);

        // About one shot in three deals damage; the rest are visual only.
        if (UnityEngine.Random.value < 0.33f)
        {
            StartCoroutine(ApplyDamage(Target, _LifeTime));
        }

        // Cycles through the guns round robin.
        _WeaponIndex = (_WeaponIndex + 1) % Weapons.Count;
    }

    protected override void SetWeaponStats()
    {
        Damage = Owner.ShipStats.GetBuffedFieldValue(ShipStatName.AntiAirPower);
    }

    private IEnumerator ApplyDamage(AirProjectile target, float delay)
    {
        var targetActual = true;

        // The target must stay present and active on every frame of the delay, not just at the
        // end, or the hit is dropped.
        while (delay >= 0)
        {
            delay -= Time.deltaTime;
            targetActual &= target != null && target.isActiveAndEnabled;
            yield return null;
        }

        if (targetActual)
        {
            target.ApplyDamage(_Damage);
        }
    }

    private bool CheckTargetHostile(Projectile projectile)
    {
        return projectile.ProjectileDamage.Instigator.TeamIndex != Owner.TeamIndex;
    }
}
