using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Each frame, scores every visible enemy in ShipController.ActiveShips by how directly the camera
/// faces it, how far it is to the side and how near it is, then keeps the winner as FocusedShip
/// with its reachability and line-of-sight flags.
/// </summary>
public sealed class FocusController : SingletonBehaviour<FocusController>
{
    /// <summary>
    /// Set only once a CameraArm instance exists, so Update never reads the camera before it is
    /// created.
    /// </summary>
    private bool _Initialized;

    /// <summary>
    /// The facing weight is zero at a dot of 0.5 or below, which means more than 60 degrees off the
    /// flattened camera forward.
    /// </summary>
    public const float FocusDot = 0.5f;

    /// <summary>
    /// The distance weight falls linearly from 1 to 0 at this range, and the same value bounds the
    /// reachability check.
    /// </summary>
    public const float MaxDistance = 200f;

    public const float MaxProj = 10f;

    /// <summary>
    /// Added only to the current FocusedShip's score, so another ship must score more than 0.2
    /// higher to take the focus.
    /// </summary>
    public const float StickyFactor = 0.2f;

    public ShipController Owner
    {
        get;
        private set;
    }

    public ShipController FocusedShip
    {
        get;
        private set;
    }

    public ShipController MaxValueShip
    {
        get;
        private set;
    }

    public bool FocusedShipReachable
    {
        get;
        private set;
    }

    public bool FocusedShipVisible
    {
        get;
        private set;
    }

    public float FocusedShipDistance
    {
        get;
        private set;
    }

    protected override void Awake()
    {
        base.Awake();
        this.Owner = base.GetComponent<ShipController>();
        // The subscription is static, so OnDestroy must remove it.
        ShipController.OnDeath += new Action<ShipController>(this.OnShipDeath);
    }

    protected override void OnDestroy()
    {
        ShipController.OnDeath -= new Action<ShipController>(this.OnShipDeath);
    }

    private void Start()
    {
        base.StartCoroutine(this.Initialize());
    }

    private IEnumerator Initialize()
    {
        yield return new WaitUntil(() => SingletonBehaviour<CameraArm>.Instance != null);
        this._Initialized = true;
        yield break;
    }

    private void Update()
    {
        if (!this._Initialized || this.Owner.Dead)
        {
            return;
        }
        // Both axes are flattened onto the horizontal plane, so camera pitch does not change the
        // scores.
        Vector3 cameraForward = Vector3.ProjectOnPlane(SingletonBehaviour<CameraArm>.Instance.transform.forward, Vector3.up);
        Vector3 cameraRight = Vector3.ProjectOnPlane(SingletonBehaviour<CameraArm>.Instance.transform.right, Vector3.up);
        int bestIndex = -1;
        float bestScore = float.NegativeInfinity;
        for (int i = 0; i < ShipController.ActiveShips.Count; i++)
        {
            ShipController shipController = ShipController.ActiveShips[i];
            float distance = (shipController.transform.position - base.transform.position).magnitude;
            bool isAlly = shipController.TeamIndex == this.Owner.TeamIndex;
            // Only enemies that are visible and lie between the current weapon's min and max fire
            // range get a score.
            if (!isAlly && shipController.IsVisible)
            {
                if (distance <= this.GetMaxDist())
                {
                    if (distance >= this.GetMinDist())
                    {
                        // Direction and side offset use the weapon's aim point, but the range
                        // checks use the ship's own position.
                        Vector3 toTarget = this.GetShipPos(shipController) - base.transform.position;
                        Vector3 toTargetDir = toTarget.normalized;
                        float distanceWeight = Mathf.Clamp01(1f - distance / MaxDistance);
                        float sideOffset = Vector3.Dot(toTarget, cameraRight);
                        // The offset is in world units because toTarget is not normalized. 5 units
                        // gives 0.5, and beyond 10 units this weight turns negative.
                        float sideWeight = 1f - Mathf.Abs(sideOffset / MaxProj);
                        float facingDot = Vector3.Dot(cameraForward, toTargetDir);
                        float facingWeight = Mathf.Clamp01((facingDot - FocusDot) / (1f - FocusDot));
                        // Example: distance 50 gives 0.75, a side offset of 5 gives 0.5 and a
                        // facing dot of 0.9 gives 0.8, so the score is 0.3, or 0.5 if that ship is
                        // already focused.
                        float score = sideWeight * facingWeight * distanceWeight + this.GetStickyFactor(shipController);
                        // The strict comparison means ties keep the ship with the lower index.
                        if (bestScore < score)
                        {
                            bestScore = score;
                            bestIndex = i;
                            // This is not cleared by ResetFocus, so it keeps the distance of the
                            // last best candidate even after focus is lost.
                            this.FocusedShipDistance = distance;
                        }
                    }
                }
            }
        }
        bool clearFocus = true;
        if (bestIndex != -1)
        {
            this.MaxValueShip = ShipController.ActiveShips[bestIndex];
            if (bestScore > 0f)
            {
                clearFocus = false;
                this.FocusedShip = this.MaxValueShip;
                this.FocusedShipReachable = this.Owner.CheckReachability(this.FocusedShip, MaxDistance);
                this.FocusedShipVisible = this.CheckVisibility(this.FocusedShip);
            }
        }
        if (clearFocus)
        {
            this.ResetFocus();
        }
    }

    private void ResetFocus()
    {
        this.FocusedShip = null;
        this.MaxValueShip = null;
        this.FocusedShipReachable = false;
        this.FocusedShipVisible = false;
    }

    /// <summary>
    /// Casts from the camera to the ship's centre and stops at that distance. Any DamageObstacle
    /// hit means the ship is not visible, and with no camera the result is false.
    /// </summary>
    private bool CheckVisibility(ShipController ship)
    {
        if (SingletonBehaviour<CameraArm>.Instance != null)
        {
            Vector3 cameraPosition = SingletonBehaviour<CameraArm>.Instance.transform.position;
            Vector3 shipPosition = ship.transform.position;
            Vector3 toShip = shipPosition - cameraPosition;
            Ray ray = new Ray(cameraPosition, toShip);
            if (Physics.Raycast(ray, toShip.magnitude, Layers.Masks.DamageObstacle))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    private float GetStickyFactor(ShipController ship)
    {
        return (!(ship == this.FocusedShip)) ? 0f : StickyFactor;
    }

    private float GetMaxDist()
    {
        // The fire range comes from the weapon selected now, so the candidate ranges change when
        // the weapon changes.
        return this.Owner.GetCurrentWeaponController().MaxFireRange;
    }

    private float GetMinDist()
    {
        return this.Owner.GetCurrentWeaponController().MinFireRange;
    }

    /// <summary>
    /// For torpedoes and rockets, the target is the predicted hit position from the matching
    /// controller. For any other weapon it is the ship's transform.
    /// </summary>
    private Vector3 GetShipPos(ShipController ship)
    {
        if (this.Owner.WeaponType == WeaponType.Torpedo)
        {
            return this.Owner.TorpedoController.GetHitPosition(ship);
        }
        if (this.Owner.WeaponType == WeaponType.Rocket)
        {
            return this.Owner.RocketController.GetHitPosition(ship);
        }
        return ship.transform.position;
    }

    private void OnShipDeath(ShipController ship)
    {
        // Only the owner's own death clears focus here. Other ships drop out on a later Update
        // scan.
        if (ship != this.Owner)
        {
            return;
        }
        this.ResetFocus();
    }
}
