/*
 * Manages a ship's primary weapons of one kind. Weapons are registered through AddWeapon, which
 * keeps them sorted front to back and recomputes fire range. Each frame the controller derives
 * reload progress for gameplay, and separately for the local player's display. The non-generic
 * base lets other code hold any controller and call Fire or AddWeapon without knowing the weapon
 * type. Initialize waits until the owner reports its weapons initialized, then disables the
 * controller if none were added.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public abstract class PrimaryWeaponController : MonoBehaviour
{
    public ShipController Owner { get; protected set; }

    public float ReloadProgress { get; protected set; }
    public float ViewReloadProgress { get; protected set; }
    public float MaxFireRange { get; protected set; }
    public float MaxFireRangeSqr { get; protected set; }
    public float MinFireRange { get; protected set; }
    public bool LockedAtTarget { get; protected set; }

    /// <summary>
    /// An exact comparison works because a weapon that is not recharging reports a normalized
    /// recharge time of exactly 0.
    /// </summary>
    public bool Reloaded { get { return ReloadProgress == 1f; } }

    public abstract WeaponType WeaponType { get; }

    public event Action OnFired;

    protected bool Initialized;

    protected virtual void Awake()
    {
        Owner = GetComponentInParent<ShipController>();
    }

    protected virtual void TriggerOnFired()
    {
        OnFired?.Invoke();
    }

    public abstract bool Fire(bool oneShot = false);

    public abstract void AddWeapon(PrimaryWeapon primaryWeapon);
}

public abstract class PrimaryWeaponController<T> : PrimaryWeaponController where T : PrimaryWeapon
{
    public List<T> Weapons { get; private set; }

    public bool HasWeapons { get { return Weapons.Count > 0; } }

    public override void AddWeapon(PrimaryWeapon primaryWeapon)
    {
        Weapons.Add(primaryWeapon as T);
        // Registers this weapon type as available on the owning ship each time a weapon is added.
        Owner.AvailableWeapons.Add(WeaponType);

        MaxFireRange = GetMaxFireRange();
        MaxFireRangeSqr = MaxFireRange * MaxFireRange;
        MinFireRange = GetMinFireRange();

        // The sort key is the weapon's offset along the ship's forward axis, negated, so the
        // foremost weapon comes first; e.g. a weapon 4 units ahead scores -4 and one 2 units
        // behind scores 2.
        Weapons.Sort((w1, w2) => WeaponSortValue(w1).CompareTo(WeaponSortValue(w2)));
    }

    private float WeaponSortValue(Weapon weapon)
    {
        return Vector3.Dot(Owner.transform.position - weapon.transform.position, Owner.transform.forward);
    }

    protected override void Awake()
    {
        base.Awake();
        Weapons = new List<T>();
    }

    private void OnEnable()
    {
        StartCoroutine(Initialize());
    }

    protected virtual void Update()
    {
        if (HasWeapons && !Owner.Dead)
        {
            ReloadProgress = GetReloadProgress();

            if (Owner.IsLocalPlayerShip)
            {
                ViewReloadProgress = GetViewReloadProgress();
            }
        }
    }

    protected virtual float GetReloadProgress()
    {
        // The most reloaded weapon decides, so the ship counts as reloaded when any one weapon is.
        return Weapons.Max(a => 1f - a.NormalizedRechargeTime);
    }

    protected virtual float GetViewReloadProgress()
    {
        // While any weapon is locked on, the display shows the best locked weapon; otherwise it
        // shows the average of all weapons.
        if (GetLockedAtTarget())
        {
            return Weapons.Where(a => a.LockedAtTarget).Max(a => 1f - a.NormalizedRechargeTime);
        }

        return Weapons.Average(a => 1f - a.NormalizedRechargeTime);
    }

    protected virtual bool GetLockedAtTarget()
    {
        LockedAtTarget = Weapons.Any(a => a.LockedAtTarget);

        return LockedAtTarget;
    }

    protected virtual float GetMaxFireRange()
    {
        return Weapons.Max(a => a.FireRange);
    }

    protected virtual float GetMinFireRange()
    {
        return 0f;
    }

    public override bool Fire(bool oneShot = false)
    {
        var state = false;

        // Weapons are tried in the front-to-back order set by AddWeapon; with oneShot the loop
        // stops after the first successful shot.
        foreach (var weapon in Weapons)
        {
            if (weapon.LockedAtTarget)
            {
                state |= weapon.Fire();
            }

            if (oneShot && state)
            {
                break;
            }
        }

        if (state)
        {
            TriggerOnFired();
        }

        return state;
    }

    private IEnumerator Initialize()
    {
        // OnEnable runs this each time the component is enabled; the flag makes later runs exit at
        // once.
        if (Initialized)
        {
            yield break;
        }

        // The emptiness check must wait until the owner reports its weapons initialized.
        if (!Owner.WeaponsInitialized)
        {
            yield return new WaitUntil(() => Owner.WeaponsInitialized);
        }

        if (Weapons.IsNullOrEmpty())
        {
            // A controller without weapons is disabled so its Update stops running.
            enabled = false;
        }

        Initialized = true;
    }
}
