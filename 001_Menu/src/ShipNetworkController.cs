/*
 * Keeps a ship's rigidbody in step across clients. The owning client writes yaw, x/z position and
 * x/z velocity in OnPhotonSerializeView, and broadcasts aim by RPC on a timer. Remote copies store
 * the received values as targets and steer toward them in FixedUpdate. Small errors are ignored,
 * moderate ones are corrected with velocity-change forces, and large ones are snapped. Steering
 * pauses while the ship is dead, offline, locally owned or lagging; UpdateLocationRPC sets
 * _ForceUpdate to bypass these checks for one physics step.
 */
using System.Collections;
using UnityEngine;

public class ShipNetworkController : MonoBehaviour, IPunObservable
{
    public const float PositionError                = 0.1f;
    public const float PositionToleranceBase        = 1.0f;

    public const float RotationError                = 1.0f;
    public const float RotationTolerance            = 15f;
    public const float RotationForce                = 30f;

    public const float LagMilliseconds              = 750f;

    public Vector3 TargetPosition { get; private set; }
    public Vector3 TargetVelocity { get; private set; }
    public float TargetAngle { get; private set; }
    public bool Lag
    {
        // Both values are milliseconds of server time. For example, a last update at 10000 and a
        // current time of 10750 give 750 >= 750, so Lag is true and remote steering stops.
        get { return PhotonNetwork.ServerTimestamp - _LastTimestamp >= LagMilliseconds; }
    }

    private float SyncAimInterval
    {
        // Aim is sent every 0.5 s while the ship has a focused target, otherwise every 1.5 s.
        get { return ShipInFocus ? 0.5f : 1.5f; }
    }

    private bool ShipInFocus
    {
        get { return _FocusController != null && _FocusController.FocusedShip != null; }
    }

    private Rigidbody _Rigidbody;
    private PhotonView _PhotonView;
    private ShipController _ShipController;
    private FocusController _FocusController;

    /// <summary>
    /// Both are derived from received velocity in ReceiveVelocity.
    /// </summary>
    private float _PositionForce;
    private float _PositionTolerance;
    private int _LastTimestamp;
    private bool _ValuesReceived;
    private bool _ForceUpdate;

    private bool ShouldUpdate
    {
        get { return _ValuesReceived && !_ShipController.Dead && PhotonNetwork.connectedAndReady && !_PhotonView.isMine && !Lag; }
    }

    private bool ShouldSyncAim
    {
        get { return PhotonNetwork.connectedAndReady && _PhotonView.isMine; }
    }

    private void Awake()
    {
        _Rigidbody = GetComponent<Rigidbody>();
        _ShipController = GetComponent<ShipController>();
        _FocusController = GetComponent<FocusController>();
        _PhotonView = GetComponent<PhotonView>();
    }

    private void Start()
    {
        StartCoroutine(SyncAimTask());
    }

    private void FixedUpdate()
    {
        // A forced update runs once even when ShouldUpdate is false, for example on a lagging
        // remote ship.
        if (!_ForceUpdate && !ShouldUpdate)
        {
            return;
        }

        if (_ForceUpdate)
        {
            _ForceUpdate = false;
        }

        UpdatePosition();
        UpdateRotation();
    }

    private void UpdatePosition()
    {
        // Velocity is set first, so any position correction adds on top of the received motion.
        _Rigidbody.velocity = TargetVelocity;

        var posOffset = TargetPosition - _Rigidbody.position;
        var posOffsetMagnitude = posOffset.magnitude;

        // With received velocity (3,4), force and tolerance are both 5. An offset of 0.05 is
        // ignored, an offset of length 2 adds a velocity change of 10 toward the target, and an
        // offset of 6 snaps via MovePosition.
        if (posOffsetMagnitude < PositionError)
        {
            return;
        }

        if (posOffsetMagnitude < _PositionTolerance)
        {
            _Rigidbody.AddForce(posOffset * _PositionForce, ForceMode.VelocityChange);
            return;
        }

        _Rigidbody.MovePosition(TargetPosition);
    }
    
    private void UpdateRotation()
    {
        var rotY = _Rigidbody.rotation.eulerAngles.y;
        // DeltaAngle gives the shortest signed difference, in the range -180 to 180. At 350 with a
        // target of 10 it is +20, beyond the tolerance of 15, so the ship snaps. A difference of 5
        // adds 5*30/180, about 0.83, of angular velocity around up.
        var deltaAngle = Mathf.DeltaAngle(rotY, TargetAngle);
        var deltaAngleAbs = Mathf.Abs(deltaAngle);

        if (deltaAngleAbs < RotationError)
        {
            return;
        }

        if (deltaAngleAbs < RotationTolerance)
        {
            _Rigidbody.AddTorque(Vector3.up * deltaAngle * RotationForce / 180f, ForceMode.VelocityChange);
            return;
        }

        _Rigidbody.MoveRotation(Quaternion.Euler(0f, TargetAngle, 0f));
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Dead ships neither write nor read stream values.
        if (_ShipController.Dead)
        {
            return;
        }

        if (stream.isWriting)
        {
            // The write order (angle, position, velocity) must match the read order below, or
            // values are cast to the wrong types.
            stream.SendNext(SendRotationAngle());
            stream.SendNext(SendPosition());
            stream.SendNext(SendVelocity());

            // Reset request flag
            _ValuesReceived = false;
        }
        else
        {
            ReceiveRotationAngle((float)stream.ReceiveNext());
            ReceivePosition((Vector2)stream.ReceiveNext());
            ReceiveVelocity((Vector2)stream.ReceiveNext());

            // info.timestamp is in seconds; it is scaled to milliseconds so Lag can compare it
            // with ServerTimestamp.
            _LastTimestamp = (int)(info.timestamp * 1000);
            _ValuesReceived = true;
        }
    }

    [PunRPC]
    public void UpdateLocationRPC(Vector2 position, float rotation)
    {
        ReceivePosition(position);
        ReceiveRotationAngle(rotation);
        // Zero velocity stops the snapped ship from carrying stale motion, and it resets tolerance
        // and force to the base of 1.
        ReceiveVelocity(Vector2.zero);
        _ForceUpdate = true;
    }

    public Vector2 SendPosition()
    {
        return new Vector2(_Rigidbody.position.x, _Rigidbody.position.z);
    }

    public void ReceivePosition(Vector2 position)
    {
        // The 2D y component maps to world z, and height is fixed at 0.
        TargetPosition = new Vector3(position.x, 0f, position.y);
    }

    public Vector2 SendVelocity()
    {
        return new Vector2(_Rigidbody.velocity.x, _Rigidbody.velocity.z);
    }

    public void ReceiveVelocity(Vector2 velocity)
    {
        TargetVelocity = new Vector3(velocity.x, 0f, velocity.y);

        var velMag = TargetVelocity.magnitude;

        // The floor of 1 keeps slow or stopped ships at tolerance 1 and force 1 instead of
        // shrinking toward 0.
        if (velMag < PositionToleranceBase)
        {
            velMag = PositionToleranceBase;
        }

        // Dynamic tolerance makes objects with varying speed look the same on all clients
        _PositionForce = velMag;
        _PositionTolerance = PositionToleranceBase * velMag;
    }

    public float SendRotationAngle()
    {
        return _Rigidbody.rotation.eulerAngles.y;
    }

    public void ReceiveRotationAngle(float angle)
    {
        TargetAngle = angle;
    }

    [PunRPC]
    private void UpdateAimRPC(Vector2 aimDirection2, float aimDistance)
    {
        _ShipController.SetAimDirection(new Vector3(aimDirection2.x, 0f, aimDirection2.y));
        _ShipController.SetAimDistance(aimDistance);
    }

    private IEnumerator SyncAimTask()
    {
        while (true)
        {
            if (ShouldSyncAim)
            {
                // Only the x and z of the aim direction are sent; receivers rebuild it with y = 0.
                _PhotonView.RPC(new System.Action<Vector2, float>(UpdateAimRPC), PhotonTargets.Others, new Vector2(_ShipController.AimDirection.x, _ShipController.AimDirection.z), _ShipController.AimDistance);
            }

            // The interval is re-read on every pass, so a focus change takes effect at the next
            // wait.
            yield return new WaitForSeconds(SyncAimInterval);
        }
    }
}
