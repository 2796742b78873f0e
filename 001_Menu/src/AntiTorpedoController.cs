/*
 * Anti-torpedo defence. It picks the first hostile torpedo within reach and fires particle bullets
 * at a point ahead of it from each gun in turn. Roughly one shot in three deals damage after most
 * of the flight time. Damage is not read from ship stats, so the serialized Damage value is used,
 * and if that is zero or less the base class disables the component.
 */
using System.Collections;
using System.Collections.Generic;
using Photon;
using System;
using System.Linq;
using UnityEngine;

public class AntiTorpedoController : SecondaryWeaponController<AntiTorpedoWeapon, TorpedoProjectile>
{
    public ParticleSystem BulletsPS;

    private int _WeaponIndex;
    private float _Speed;
    private float _LifeTime;
    private Damage _Damage;

    protected override void Start()
    {
        base.Start();
        BulletsPS = Instantiate(BulletsPS, transform);
        _Speed = BulletsPS.main.startSpeed.constant;
        // Flight time over the full reach radius, e.g. 25 / 50 = 0.5 s.
        _LifeTime = ReachabilityRadius / _Speed;
        _Damage = new Damage(Damage, null) { Instigator = Owner, WeaponType = WeaponType.AntiTorpedo };
    }

    protected override TorpedoProjectile GetTargetSelection()
    {
        return TorpedoController.ActiveTorpedoes.FirstOrDefault(a => CheckTargetReachability(a) && CheckTargetHostile(a));
    }

    [PunRPC]
    protected override void PerformShotRPC(int shotTimeStamp)
    {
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

        // Only about a third of shots deal damage; the rest are visual only.
        if (UnityEngine.Random.value < 0.33f)
        {
            StartCoroutine(ApplyDamage(Target, _LifeTime * 0.75f));
        }

        _WeaponIndex = (_WeaponIndex + 1) % Weapons.Count;
    }

    protected override void SetWeaponStats()
    {
    }

    private IEnumerator ApplyDamage(TorpedoProjectile target, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (target != null && target.isActiveAndEnabled)
        {
            target.ApplyDamage(_Damage);
        }
    }

    private bool CheckTargetHostile(TorpedoProjectile torpedo)
    {
        // A torpedo is hostile when its damage instigator is on another team.
        return torpedo.ProjectileDamage.Instigator.TeamIndex != Owner.TeamIndex;
    }
}
