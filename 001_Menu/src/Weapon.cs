/*
 * Base for a single weapon with a clip. Fire spends a round and sets a cooldown, or a full
 * recharge when the clip empties. Update counts that timeout down, refills the clip and, while
 * IsFiring is set, fires again on its own. Each shot goes through RequestShot to the subclass's
 * PerformShotRPC with the Photon server timestamp. Start finds the owner, creates a projectile
 * pool and calls SetWeaponStats, so subclasses that need owner stats override that hook.
 */
using UnityEngine;

public abstract class Weapon : MonoBehaviour
{
    public ShipController Owner { get; private set; }
    public ProjectilePool ProjectilePool { get; private set; }

    public bool IsFiring { get; private set; }
    public bool IsRecharging { get; private set; }
    public int BulletsCount { get; private set; }
    public bool LockedAtTarget { get; private set; }

    [Header("Shooting")]
    public Projectile Projectile;

    public float Damage;
    public int ClipSize;
    public float CooldownTime;
    public float RechargeTime;

    protected const float DispersionAspectRatio = 0.5f;
    protected const float BaseHorizontalDispersion = 0.015f;

    public float HorizontalDispersion = 0.01f;

    private float _CurrentTimeout;

    private static float GetShipDispersion(ShipType? shipType)
    {
        // Small ships spread 1.5 times wider; e.g. 0.01 becomes 0.015 horizontal and 0.0075
        // vertical.
        if (shipType == ShipType.Small)
        {
            return 1.5f;
        }

        return 1f;
    }

    protected float GetHorizontalDispersion(ShipType? shipType)
    {
        return HorizontalDispersion * GetShipDispersion(shipType);
    }

    protected float GetVerticalDispersion(float horizontalDispersion)
    {
        return horizontalDispersion * DispersionAspectRatio;
    }

    /// <summary>
    /// Runs from 1 down to 0 during a recharge, and is 0 at all other times, including cooldowns
    /// between shots.
    /// </summary>
    public float NormalizedRechargeTime { get { return IsRecharging ? _CurrentTimeout / RechargeTime : 0; } }
    public Vector3 Forward { get { return transform.forward; } }
    public Vector3 BaseForward { get { return transform.parent.forward; } }
    public Vector3 BaseRight { get { return transform.parent.right; } }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        Owner = GetComponentInParent<ShipController>();
        ProjectilePool = new GameObject(nameof(ProjectilePool), typeof(ProjectilePool)).GetComponent<ProjectilePool>();
        ProjectilePool.Template = Projectile;
        // The recharge is never shorter than the cooldown.
        RechargeTime = Mathf.Max(RechargeTime, CooldownTime);
        BulletsCount = ClipSize;
        SetWeaponStats();
    }

    protected virtual void Update()
    {
        if (!Owner.Dead)
        {
            UpdateFiring();
            UpdateAiming();
            LockedAtTarget = CheckTargetLock();
        }
    }

    public void StartFire()
    {
        IsFiring = true;
    }

    public void StopFire()
    {
        IsFiring = false;
    }

    public bool Fire()
    {
        // Refused while a cooldown or recharge is pending, outside a running game, or without a
        // ready Photon connection.
        if (_CurrentTimeout > 0
            || !GameManager.Instance.GameInProgress
            || !PhotonNetwork.connectedAndReady)
        {
            return false;
        }

        RequestShot();
        BulletsCount--;

        // E.g. clip 3, cooldown 0.2, recharge 2: shots at 0, 0.2 and 0.4 s, then the clip refills
        // and firing resumes at 2.4 s if still firing.
        if (BulletsCount > 0)
        {
            _CurrentTimeout = CooldownTime;
        }
        else
        {
            IsRecharging = true;
            _CurrentTimeout = RechargeTime;
        }

        return true;
    }

    [PunRPC]
    protected abstract void PerformShotRPC(int shotTimeStamp);

    private void UpdateFiring()
    {
        _CurrentTimeout -= Time.deltaTime;

        if (_CurrentTimeout <= 0)
        {
            if (IsRecharging)
            {
                IsRecharging = false;
                BulletsCount = ClipSize;
            }

            if (IsFiring)
            {
                Fire();
            }
            else
            {
                // Clamped at 0 so the timeout does not keep falling while idle.
                _CurrentTimeout = 0;
            }
        }
    }

    protected virtual void UpdateAiming()
    {
    }

    protected virtual bool CheckTargetLock()
    {
        return true;
    }

    protected virtual void RequestShot()
    {
        // Called directly on this instance, not sent over the network here.
        PerformShotRPC(PhotonNetwork.ServerTimestamp);
    }

    protected virtual void SetWeaponStats()
    {
    }
}
