/*
 * Close-range anti-ship gun. It targets the first hostile ship within reach that is alive, visible
 * and has no damage obstacle between it and this ship. It then fires leading particle bullets from
 * its guns in turn and schedules damage for each shot. A target with an active energy shield is
 * still shot at, but its bullets vanish halfway and no damage is applied. Range and firing cadence
 * come from SecondaryWeaponController and Weapon.
 */
using System.Collections;
using System.Collections.Generic;
using Photon;
using System.Linq;
using UnityEngine;

public class AntiShipController : SecondaryWeaponController<AntiShipWeapon, ShipController>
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
        // Bullet flight time over the full reach radius.
        _LifeTime = ReachabilityRadius / _Speed;
        _Damage = new Damage(Damage, null) { Instigator = Owner, WeaponType = WeaponType.AntiShip };
    }

    protected override ShipController GetTargetSelection()
    {
        return ShipController.ActiveShips.FirstOrDefault(a => CheckTargetReachability(a) && CheckTargetHostile(a));
    }

    protected override bool CheckTargetReachability(ShipController target)
    {
        // The cheaper distance and visibility checks run first; the raycast only runs when they
        // pass.
        var result = base.CheckTargetReachability(target) && target.AliveAndVisible;

        if (result)
        {
            var position = transform.position;
            var toTarget = (target.transform.position - position);
            var targetDir = toTarget.normalized;
            var distance = toTarget.magnitude;
            // Any hit on the DamageObstacle mask between this ship and the target makes it
            // unreachable.
            result = !Physics.Raycast(position, targetDir, distance, Layers.Masks.DamageObstacle);
        }

        return result;
    }

    [PunRPC]
    protected override void PerformShotRPC(int shotTimeStamp)
    {
        var targetPos = Target.transform.position + Target.transform.forward * Target.Speed * _LifeTime * 0.75f;
        var direction = targetPos - Weapons[_WeaponIndex].transform.position;
        var dir = direction.normalized;

        var abilityShield = Target.AbilityController.GetAbility<EnergyShieldAbility>();
        var targetHasShield = abilityShield != null && abilityShield.Active;

        // Halving the visible lifetime makes the bullets stop short of a shielded target.
        var lifeTime = targetHasShield ? _LifeTime / 2f : _LifeTime;

        var emitParams = new ParticleSystem.EmitParams
        {
            position = Weapons[_WeaponIndex].transform.position,
            velocity = dir * _Speed,
            startLifetime = lifeTime
        };

        BulletsPS.Emit(emitParams, 1);

        if (!targetHasShield)
        {
            // Damage lands at three quarters of the full flight time, the same 0.75 factor used
            // for the lead.
            StartCoroutine(ApplyDamage(Target, _LifeTime * 0.75f));
        }

        _WeaponIndex = (_WeaponIndex + 1) % Weapons.Count;
    }

    protected override void SetWeaponStats()
    {
        Damage = Owner.ShipStats.GetBuffedFieldValue(ShipStatName.AntiShipPower);
    }

    private IEnumerator ApplyDamage(ShipController target, float delay)
    {
        yield return new WaitForSeconds(delay);

        // The ship may have been destroyed or disabled during the wait.
        if (target != null && target.isActiveAndEnabled)
        {
            target.ApplyDamage(_Damage);
        }
    }

    private bool CheckTargetHostile(ShipController ship)
    {
        return ship.TeamIndex != Owner.TeamIndex;
    }
}
