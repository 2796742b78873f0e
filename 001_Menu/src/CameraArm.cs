/*
 * Drives a third-person camera rig around the ship it follows, which is set to the local player's
 * ship once that ship exists. Each frame, Update turns a shared flat forward vector from touch
 * input and the focused ship. It then eases pitch, field of view, arm height and arm length toward
 * targets chosen by focus distance and weapon type, places the rig behind an anchor point and aims
 * it. Focus data comes from the local player's FocusController. Shake offsets go to the first
 * child transform, so they never feed back into the arm's own position math. FollowNextShip lets
 * callers cycle the followed ship.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using System.Linq;

public class CameraArm : SingletonBehaviour<CameraArm>
{
    /// <summary>
    /// Touch-to-yaw multipliers in degrees per unit of touch delta. With a reachable focus the
    /// speed slides from MaxFocusedSpeed at distance 0 to MinFocusedSpeed at 200 units or more; for
    /// example, 100 units gives 0.0625.
    /// </summary>
    public const float UnfocusedSpeed = 0.2f;
    public const float MaxFocusedSpeed = 0.1f;
    public const float MinFocusedSpeed = 0.025f;

    /// <summary>
    /// The field of view eases from 45 toward 15 as the focused ship gets farther, reaching 15 at
    /// 200 units. MaxAimHeight is the aim point's height at zero range and falls to 0 at the
    /// weapon's MaxFireRange.
    /// </summary>
    public const float UnfocusedFOV = 45f;
    public const float FocusedFOV = 15f;
    public const float MaxAimHeight = 0.15f;

    /// <summary>
    /// Extra arm length per 200 units of focus distance; a visible focus 100 units away adds 2.5.
    /// </summary>
    public const float FocusedDistanceOffset = 5f;

    /// <summary>
    /// Fixed values used while the rocket weapon is active. They replace the focus-based field of
    /// view, the default pitch, and the arm height and length.
    /// </summary>
    public const float RocketFOV = 65f;
    public const float RocketHeight = 15f;
    public const float RocketAngle = 15;
    public const float RocketDistance = 15;

    /// <summary>
    /// Largest yaw correction per frame, in degrees, used to keep a focused ship at its held
    /// bearing.
    /// </summary>
    public const float MaxFocusDelta = 1.5f;

    #region Fields
    public float Angle = 20;
    public float Height = 10;

    /// <summary>
    /// Distance is the resting arm length. VelocityOffset lengthens the arm by this much per unit
    /// of horizontal ship speed.
    /// </summary>
    public float Distance = 5;
    public float VelocityOffset = 0.25f;

    /// <summary>
    /// Each damping value multiplies the step time to give the lerp fraction, so higher values
    /// converge faster. At 60 fps a value of 4 closes about 6.7 percent of the gap per frame.
    /// </summary>
    public float DistanceDamping = 4;
    public float HeightDamping = 4;
    public float AngleDamping = 4;
    public float FOVDamping = 4;

    [Header("Debug")]
    [Range (0, 1)]
    public float ShakeAmmount = 0; // Amount to shake the camera.

    /// <summary>
    /// First child of the rig. It receives only the shake offsets, so the root keeps the unshaken
    /// arm transform.
    /// </summary>
    private Transform _OffsetArm;

    /// <summary>
    /// Horizontal unit vector the arm looks along, rotated by ProcessHorizontalRotation and
    /// re-flattened in SetCameraRotation. _CameraAngle is the pitch in degrees, positive when
    /// looking down.
    /// </summary>
    private Vector3 _CameraForward;
    private Vector3 _CameraUp;
    private float _CameraAngle;
    /// <summary>
    /// Ground plane at y = 0, used by GetCenterPoint.
    /// </summary>
    private Plane _GamePlane;

    /// <summary>
    /// Written only through SetTouchDelta and read every frame, so a value keeps turning the camera
    /// until the caller sets it again.
    /// </summary>
    private Vector2 _TouchDelta;
    /// <summary>
    /// Bearing to the focused ship that the horizontal logic tries to hold. It is reset when the
    /// focus switches to another ship.
    /// </summary>
    private float _LastHorizontalFocusAngle;
    private float _LastVerticalFocusAngle;
    private ShipController _LastFocusedShip;

    /// <summary>
    /// Smoothed current values that ease toward their targets each frame.
    /// </summary>
    private float _FOV;
    private float _Height;
    public float _Distance;
    /// <summary>
    /// Stays false until a local player ship exists; until then Update does nothing.
    /// </summary>
    private bool _Initialized;

    /// <summary>
    /// Every camera under the rig, filled once in Start. All of them get the same field of view.
    /// </summary>
    private readonly List<Camera> _Cameras = new List<Camera>();
    #endregion

    #region Properties
    /// <summary>
    /// When set, the distance zoom applies even without a visible focus, using the look position if
    /// no ship is focused.
    /// </summary>
    public bool ForceZoom { get; set; }
    public CameraShake CameraShake { get; private set; }
    public PostProcessController PostProcessController { get; private set; }

    /// <summary>
    /// Ship the arm is anchored to. It is set to the local player ship on the first initialized
    /// Update and changed by FollowNextShip.
    /// </summary>
    public ShipController FollowShip { get; private set; }
    public Vector3 LookDirection { get { return _CameraForward; } }
    #endregion

    #region Monobehaviour callbacks
    /// <summary>
    /// Only seeds state. Following starts in Update once ShipController.LocalPlayerShip is set.
    /// </summary>
    private void Start()
    {
        _OffsetArm = transform.GetChild(0);

        _CameraForward = Vector3.forward;
        _CameraUp = Vector3.up;
        _GamePlane = new Plane(Vector3.up, 0);

        _Height = Height;
        _Distance = Distance;
        _FOV = UnfocusedFOV;

        CameraShake = new CameraShake();
        // Shake tuned to decay quickly and move fast, with roughly 0.375 units and degrees of
        // offset either way at full intensity.
        CameraShake.Dampening = 10;
        CameraShake.Roughness = 12;
        CameraShake.PositionAmplitude = new Vector3(.75f, .75f, .75f);
        CameraShake.RotationAmplitude = new Vector3(.75f, .75f, .75f);

        GetComponentsInChildren(_Cameras);
        PostProcessController = GetComponentInChildren<PostProcessController>();
    }
    
    private void Update()
    {
        if (!_Initialized)
        {
            if (ShipController.LocalPlayerShip == null)
            {
                return;
            }
            FollowShip = ShipController.LocalPlayerShip;
            // The starting forward is the ship's facing flattened onto the ground plane.
            _CameraForward = Vector3.ProjectOnPlane(FollowShip.transform.forward, Vector3.up).normalized;
            _Initialized = true;
        }
        // Order matters: yaw updates _CameraForward first, so placement and rotation later in the
        // same frame use the new direction.
        ProcessHorizontalRotation();
        ProcessVerticalRotation();
        ProcessCameraShake();
        ProcessFOV();
        SetCameraPosition();
        SetCameraRotation();
    }
    #endregion

    #region Public methods
    public void SetTouchDelta(Vector2 delta)
    {
        _TouchDelta = delta;
    }
    #endregion
    
    #region Private methods
    /// <summary>
    /// Turns the forward vector by the touch input plus a clamped correction that keeps a focused
    /// ship at a fixed bearing. For example, if focus is acquired at 10 degrees, the camera yaws to
    /// hold the ship at 10 degrees, at most 1.5 degrees per frame.
    /// </summary>
    private void ProcessHorizontalRotation()
    {
        float targetAngle = 0;

        ShipController focus = PlayerController.LocalPlayer.FocusController.FocusedShip;
        bool focusReachable = PlayerController.LocalPlayer.FocusController.FocusedShipReachable;

        float maxSpeed = UnfocusedSpeed;
        if (focus != null && focusReachable)
        {
            float distance = Vector3.Distance(PlayerController.LocalPlayer.transform.position, focus.transform.position);
            maxSpeed = Mathf.Lerp(MaxFocusedSpeed, MinFocusedSpeed, distance / 200f);
        }

        float horizontalAngle = GetHorizontalAngle(focus);
        float deltaAngle = _TouchDelta.x * maxSpeed;

        // On a focus change the held bearing restarts from the current bearing, so the camera does
        // not swing. Losing focus keeps the old value until the next ship is focused.
        if (focus != _LastFocusedShip)
        {
            if (focus != null)
            {
                _LastHorizontalFocusAngle = horizontalAngle;
            }

            _LastFocusedShip = focus;
        }

        if (focus != null)
        {
            // The user's own turn shifts the held bearing too, so the correction does not pull the
            // view back: a 2 degree touch turn moves a held 10 degrees to 8.
            _LastHorizontalFocusAngle -= deltaAngle;
            float delta = horizontalAngle - _LastHorizontalFocusAngle;
            // For example, a 4 degree error turns the camera only 1.5 degrees this frame.
            delta = Mathf.Abs(delta) < MaxFocusDelta ? delta : Mathf.Sign(delta) * MaxFocusDelta;
            targetAngle += delta;
        }

        targetAngle += deltaAngle;
        _CameraForward = (Quaternion.Euler(0, targetAngle, 0) * _CameraForward);
    }

    private void ProcessVerticalRotation()
    {
        float targetAngle;

        bool manualControl = false;

        if (manualControl)
        {
            targetAngle = _CameraAngle;

            ShipController focus = PlayerController.LocalPlayer.FocusController.FocusedShip;
            bool focusReachable = PlayerController.LocalPlayer.FocusController.FocusedShipReachable;

            float maxSpeed = UnfocusedSpeed;
            if (focus != null && focusReachable)
            {
                float distance = Vector3.Distance(PlayerController.LocalPlayer.transform.position, focus.transform.position);
                maxSpeed = Mathf.Lerp(MaxFocusedSpeed, MinFocusedSpeed, distance / 200f);
            }

            float deltaAngle = _TouchDelta.y * maxSpeed;
            targetAngle += deltaAngle;
        }
        else
        {
            // Pitch eases toward GetTargetAngle by fixedDeltaTime times AngleDamping. With a 0.02
            // step and damping 4, it closes 8 percent of the gap each frame.
            targetAngle = Mathf.Lerp(_CameraAngle, GetTargetAngle(), Time.fixedDeltaTime * AngleDamping);
        }

        _CameraAngle = targetAngle;
    }

    /// <summary>
    /// Later checks win: focus distance sets the target, ForceZoom replaces it, and a rocket weapon
    /// on the local ship forces RocketFOV over both.
    /// </summary>
    private void ProcessFOV()
    {
        ShipController focus = PlayerController.LocalPlayer.FocusController.FocusedShip;
        bool focusVisible = PlayerController.LocalPlayer.FocusController.FocusedShipVisible;

        float targetFOV = UnfocusedFOV;
        if (focus != null && focusVisible)
        {
            float distance = Vector3.Distance(PlayerController.LocalPlayer.transform.position, focus.transform.position);
            // Mathf.Lerp clamps its fraction, so 100 units gives 30 degrees and anything beyond
            // 200 units gives 15.
            targetFOV = Mathf.Lerp(UnfocusedFOV, FocusedFOV, distance / 200f);
        }

        if (ForceZoom)
        {
            Vector3 lookPosition = focus != null ? focus.transform.position : GetLookPosition();
            float distance = Vector3.Distance(PlayerController.LocalPlayer.transform.position, lookPosition);
            targetFOV = Mathf.Lerp(UnfocusedFOV, FocusedFOV, distance / 200f);
        }

        if(ShipController.LocalPlayerShip.WeaponType == WeaponType.ROCKET)
        {
            targetFOV = RocketFOV;
        }

        // _FOV moves a fraction of the way each frame and is then copied to every cached camera.
        _FOV = Mathf.Lerp(_FOV, targetFOV, Time.deltaTime * FOVDamping);
        _Cameras.ForEach(a => a.fieldOfView = _FOV);
    }

    /// <summary>
    /// Both positions are flattened to y = 0, so only the bearing around world up counts. Returns 0
    /// when nothing is focused.
    /// </summary>
    private float GetHorizontalAngle(ShipController focus)
    {
        if (focus == null)
        {
            return 0;
        }
        Vector3 focusPos = Vector3.Scale(focus.transform.position, new Vector3(1, 0, 1));
        Vector3 vector = focusPos - Vector3.Scale(transform.position, new Vector3(1, 0, 1));
        return Utils.SignedAngle(_CameraForward, vector, Vector3.up);
    }

    private float GetVerticalAngle(ShipController focus)
    {
        if (focus == null)
        {
            return 0;
        }
        Vector3 focusPos = Vector3.Scale(focus.transform.position, new Vector3(1, 0, 1));

        Vector3 vector = focusPos - transform.position;

        return Utils.SignedAngle(_CameraForward, vector, transform.right);
    }
    
    /// <summary>
    /// Anchor point of the arm: the followed ship's ViewRail projection for the current forward, or
    /// the world origin when nothing is followed.
    /// </summary>
    private Vector3 GetFocusPosition()
    {
        if (FollowShip == null)
        {
            return Vector3.zero;
        }
        return FollowShip.ViewRail.Project(_CameraForward);
    }

    /// <summary>
    /// Returns the pitch in degrees needed to look from the rig at the aim point, positive
    /// downward. Focus is read from the FocusController singleton, and with no focus the default
    /// angle is used.
    /// </summary>
    private float GetTargetAngle()
    {
        ShipController focus = SingletonBehaviour<FocusController>.Instance.FocusedShip;
        if (focus == null)
        {
            return GetDefaultLookAngle();
        }

        Vector3 lookPosition = GetLookPosition();
        Vector3 vector = Vector3.ProjectOnPlane(lookPosition - PlayerController.LocalPlayer.transform.position, Vector3.up);
        float distance = vector.magnitude;

        // The aim height falls linearly from MaxAimHeight at zero horizontal range to 0 at the
        // current weapon's MaxFireRange; at half range it is 0.075.
        lookPosition.y = MaxAimHeight * (1 - distance / ShipController.LocalPlayerShip.GetCurrentWeaponController().MaxFireRange);

        Vector3 lookVector = (lookPosition - transform.position).normalized;
        // For a unit vector, the dot with down is the sine of the downward pitch. A rig 10 above
        // and 30 across from the point gives about 0.316, or about 18.4 degrees.
        float sin = Vector3.Dot(Vector3.down, lookVector);

        return Mathf.Rad2Deg * Mathf.Asin(sin);
    }

    /// <summary>
    /// With no focus, pitches toward a ground point the PLASMA weapon's range ahead of the followed
    /// ship along the camera forward. For rockets it uses the fixed RocketAngle instead.
    /// </summary>
    private float GetDefaultLookAngle()
    {
        if (FollowShip.WeaponType == WeaponType.ROCKET)
        {
            return RocketAngle;
        }
        float distance = FollowShip.GetWeaponController(WeaponType.PLASMA).MaxFireRange;
        Vector3 lookPosition = FollowShip.transform.position + _CameraForward * distance;
        lookPosition.y = 0;
        Vector3 lookVector = (lookPosition - transform.position).normalized;
        float sin = Vector3.Dot(Vector3.down, lookVector);
        return Mathf.Rad2Deg * Mathf.Asin(sin);
    }

    /// <summary>
    /// Picks the aim point in priority order. First is the rocket's predicted hit on the focused
    /// ship, flattened to the ground. Next is the ground point under the view center when nothing
    /// is focused. Otherwise it is the focused ship's AimRail hit along the camera's forward ray.
    /// </summary>
    private Vector3 GetLookPosition()
    {
        if (ShipController.LocalPlayerShip.WeaponType == WeaponType.ROCKET && ShipController.LocalPlayerShip.RocketController.CanHit(SingletonBehaviour<FocusController>.Instance.FocusedShip))
        {
            Vector3 hitPosition = ShipController.LocalPlayerShip.RocketController.GetHitPosition(SingletonBehaviour<FocusController>.Instance.FocusedShip);
            return Vector3.Scale(hitPosition, new Vector3(1, 0, 1));
        }

        if (SingletonBehaviour<FocusController>.Instance.FocusedShip == null)
        {
            Plane plane = new Plane(Vector3.up, 0);
            Ray ray = new Ray(transform.position, transform.forward);
            float distance = 0;

            // Plane.Raycast succeeds only when the ray meets the plane in front of the camera, so
            // this needs the camera to be looking down.
            if (plane.Raycast(ray, out distance))
            {
                return ray.GetPoint(distance);
            }
        }
        
        return SingletonBehaviour<FocusController>.Instance.FocusedShip.AimRail.Raycast(transform.position, transform.forward);
    }

    #region Arm logic
    /// <summary>
    /// Eases arm height and length toward their targets and returns the rig position. That position
    /// is the anchor, moved back along forward by the arm length plus a speed term, then raised by
    /// the height.
    /// </summary>
    private Vector3 GetTargetPosition(Vector3 focusPosition)
    {
        float targetHeight = Height;

        ShipController focus = PlayerController.LocalPlayer.FocusController.FocusedShip;
        bool focusVisible = PlayerController.LocalPlayer.FocusController.FocusedShipVisible;

        float targetDistance = Distance;
        if (focus != null && focusVisible)
        {
            float distance = Vector3.Distance(PlayerController.LocalPlayer.transform.position, focus.transform.position);
            targetDistance += FocusedDistanceOffset * (distance / 200f);
        }

        // The rocket overrides apply only while the followed ship is the local player ship.
        if (FollowShip == ShipController.LocalPlayerShip && ShipController.LocalPlayerShip.WeaponType == WeaponType.ROCKET)
        {
            targetHeight = RocketHeight;
            targetDistance = RocketDistance;
        }
        _Height = Mathf.Lerp(_Height, targetHeight, Time.deltaTime * HeightDamping);
        _Distance = Mathf.Lerp(_Distance, targetDistance, Time.deltaTime * DistanceDamping);

        // Vertical velocity is dropped; a ship moving at 20 units per second adds 5 units of arm
        // length with VelocityOffset 0.25.
        return focusPosition - (_CameraForward * (_Distance + Vector3.Scale(FollowShip.Velocity, new Vector3(1, 0, 1)).magnitude * VelocityOffset)) + Vector3.up* _Height;
    }

    private void SetCameraPosition()
    {
        // While the followed ship is dead the rig keeps its last position but still turns.
        if(FollowShip.Dead)
        {
            return;
        }
        transform.position = GetTargetPosition(GetFocusPosition());
    }

    private void SetCameraRotation()
    {
        // Re-flattening each frame removes vertical drift from repeated rotations, and the zero
        // check keeps LookRotation away from a zero vector. Pitch is applied about the local X
        // axis after the yaw.
        _CameraForward = Vector3.ProjectOnPlane(_CameraForward, Vector3.up).normalized;

        if (_CameraForward != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(_CameraForward, _CameraUp) * Quaternion.Euler(_CameraAngle, 0, 0);
        }
    }
    #endregion

    private void ProcessCameraShake()
    {
        if (CameraShake == null)
        {
            return;
        }

        CameraShake.Update();

        // Offsets are assigned rather than added, so they never build up over frames.
        _OffsetArm.localPosition = CameraShake.PositionOffset;
        _OffsetArm.localRotation = CameraShake.RotationOffset;
    }

    #region Public methods
    /// <summary>
    /// Point where the ray through the view center meets the y = 0 game plane.
    /// </summary>
    public Vector3 GetCenterPoint()
    {
        Ray ray = new Ray(transform.position, transform.forward);

        float distance = 0;
        _GamePlane.Raycast(ray, out distance);
        return ray.GetPoint(distance);
    }
    /// <summary>
    /// Half-space test only: it is true for any point in front of the camera, not just points
    /// inside the field of view.
    /// </summary>
    public bool InView(Vector3 pos)
    {
        return Vector3.Dot(pos - transform.position, transform.forward) > 0;
    }

    /// <summary>
    /// Steps forward or back through ShipController.AllShips with wraparound, skipping dead ships.
    /// With four ships and the current one at index 3, next tries 0, then 1, and so on. If no other
    /// ship is alive, the loop comes back to the current index and FollowShip stays unchanged.
    /// </summary>
    public void FollowNextShip(bool next)
    {
        int multy = next ? 1 : -1;

        int currShipIndex = ShipController.AllShips.FindIndex(x => x == FollowShip);
        int newShipIndex = currShipIndex + multy;
        while (newShipIndex != currShipIndex)
        {
            if (newShipIndex < 0 || newShipIndex >= ShipController.AllShips.Count)
            {
                newShipIndex = next ? 0 : ShipController.AllShips.Count - 1;
                // Covers wrapping straight onto the current ship, as with a list of one ship.
                if (newShipIndex == currShipIndex)
                {
                    break;
                }
            }

            ShipController newShip = ShipController.AllShips[newShipIndex];
            if(!newShip.Dead)
            {
                FollowShip = newShip;
                break;
            }
            newShipIndex += multy;
        }
    }
    #endregion
    #endregion
}
