/*
 * Floats a ship's rigidbody on the water plane y = 0 using its child BuoyancySensor points. Each
 * physics step gathers sensor drag first, then applies a lift force and a damping force at each
 * sensor, and finally adds a roll torque from sideways drag. A ship that is alive, not the local
 * player and at LOD above 1 switches to opt-out mode. In that mode it is pinned at y = 0 and kept
 * upright with gravity off, and it gets only one averaged damping force and one yaw torque.
 * RefreshOptOut is public and is the only way into or out of that mode.
 */
using System.Linq;
using UnityEngine;

public class BuoyancyController : MonoBehaviour {
    /// <summary>
    /// Scales every damping force, both per sensor and in opt-out.
    /// </summary>
    public const float WaterDamping = 125f;
    /// <summary>
    /// Used both to derive Volume from mass and in the lift force.
    /// </summary>
    public const float WaterDensity = 100f;

    [Header("Body")] public bool UseManualVolume;
    /// <summary>
    /// Overwritten in Start unless UseManualVolume is set.
    /// </summary>
    public float Volume = 10f;

    [Header("Roll")] [Range(0f, 20f)] public float RollCoeff = 1f;

    [Header("Drag")] [Range(0, 1f)] public float ForwardDrag = 0.125f;
    [Range(0, 1f)] public float HorizontalDrag = 0.75f;
    [Range(0, 1f)] public float VerticalDrag = 1f;

    public Transform CenterOfMass;

    private ShipController _Owner;
    private Rigidbody _Rigidbody;
    private Transform _Transform;
    /// <summary>
    /// Mean sensor drag, which feeds the roll torque; it is zero in opt-out.
    /// </summary>
    private Vector3 _AverageDrag;
    private Quaternion _StartRotation;
    private Vector3 _startPos;

    private bool _OptOut;
    private Vector3 _OptOutDrag;
    /// <summary>
    /// Mean sensor DragMult, captured once when opt-out begins.
    /// </summary>
    private float _OptOutDragMult;

    private Vector3 _OptOutAngularDrag;
    /// <summary>
    /// Sum of the sensor yaw shoulders, captured once when opt-out begins.
    /// </summary>
    private float _OptOutAngularDragShoulder;

    private readonly System.Collections.Generic.List<BuoyancySensor> _Sensors = new System.Collections.Generic.List<BuoyancySensor>();

    private void Start() {
        // Sensors must be gathered before CalculateCenterOfMass, which averages them.
        InitializeSensors();

        _Rigidbody = GetComponentInParent<Rigidbody>();

        _Owner = GetComponentInParent<ShipController>();
        // _Transform must be set before CalculateCenterOfMass, which reads it.
        _Transform = _Owner.transform;
        _Rigidbody = _Owner.Rigidbody;
        _Rigidbody.centerOfMass = CalculateCenterOfMass(_Rigidbody);

        // Runs after _Rigidbody is known because it reads the mass.
        RecalculateVolume();
        if (BuoyancyScheduler.Instance != null) {
            BuoyancyScheduler.Instance.Register(this);
        }
    }

    private void OnDestroy() {
        if (BuoyancyScheduler.Instance != null)
            BuoyancyScheduler.Instance.Unregister(this);
    }

    public void RefreshOptOut() {
        // All three conditions must hold: far LOD, alive and not the local player.
        bool lod = _Owner.ShipView.GetActiveLOD() > 1;
        bool notDead = !_Owner.Dead;
        bool notPlayer = !_Owner.IsLocalPlayerShip;
        bool set = lod && notDead && notPlayer;
        SetBuoyancyOptOut(set);
    }

    private void SetBuoyancyOptOut(bool value)
    {
        // Acts only on a change, so the snapshots below are taken once per entry.
        if (_OptOut != value)
        {
            _OptOut = value;
            if (_OptOut)
            {
                // The shoulders depend on where the sensors lie relative to the ship at this
                // moment.
                _OptOutDragMult = _Sensors.Average(a => a.DragMult);
                _OptOutAngularDragShoulder = _Sensors.Sum(a => CalculateAngularDragShoulder(a));
                // Drops the body to y = 0, keeps only yaw, and removes vertical speed and pitch or
                // roll spin before freezing those axes.
                _Rigidbody.position = Vector3.Scale(_Rigidbody.position, new Vector3(1f, 0f, 1f));
                _Rigidbody.rotation = Quaternion.Euler(0f, _Rigidbody.rotation.eulerAngles.y, 0f);
                _Rigidbody.velocity = Vector3.ProjectOnPlane(_Rigidbody.velocity, Vector3.up);
                _Rigidbody.angularVelocity = Vector3.Scale(_Rigidbody.angularVelocity, new Vector3(0f, 1f, 0f));
                _Rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
                _Rigidbody.useGravity = false;
            }
            else
            {
                // Leaving opt-out only releases the constraints and gravity; position and rotation
                // are left where they are.
                _Rigidbody.constraints = RigidbodyConstraints.None;
                _Rigidbody.useGravity = true;
            }
        }
    }

    private void FixedUpdate() {
        // Drag is refreshed first so the damping and roll below use this step's sensor Drag.
        RefreshDrag();
        if (!_OptOut) {
            for (var i = 0; i < _Sensors.Count; ++i) {
                _Sensors[i].RefreshSubmersion();
                ApplyBuoyancyForce(_Sensors[i]);
                ApplyDampingForce(_Sensors[i]);
            }

            ApplyRollForce();
        }
        else {
            // Re-flattened each step to hold y = 0 and a level attitude.
            _Rigidbody.position = Vector3.Scale(_Rigidbody.position, new Vector3(1f, 0f, 1f));
            _Rigidbody.rotation = Quaternion.Euler(0f, _Rigidbody.rotation.eulerAngles.y, 0f);

            ApplyDampingForceOptOut();
            ApplyDampingTorqueOptOut();
        }
    }

    private void InitializeSensors() {
        GetComponentsInChildren(_Sensors);
        foreach (var buoyancySensor in _Sensors) {
            buoyancySensor.Initialize(this);
        }
    }

    private void RecalculateVolume() {
        // Example: mass 1000 gives Volume 1000 / 100 * 2 = 20. Full submersion then lifts 20 * 100
        // * 9.81 = 19620, twice the weight, so the hull settles near half submersion.
        if (!UseManualVolume) {
            // Верим расчету Пантона https://www.pantone.com/pantone-colour-basics/colour-basics/how-to-calculate-the-displacement-of-a-boat :)
            Volume = _Rigidbody.mass / WaterDensity * 2;
        }
    }

    private void RefreshDrag() {
        var totalDrag = Vector3.zero;
        if (!_OptOut) {
            for (var i = 0; i < _Sensors.Count; ++i) {
                _Sensors[i].RefreshDrag(_Rigidbody, _Transform.forward, _Transform.right, _Transform.up);
                totalDrag += _Sensors[i].Drag;
            }
        }
        else {
            RefreshDragOptOut();
            RefreshAngularDragOptOut();
            totalDrag = _OptOutDrag;
        }
        // Sensor drag is averaged for roll; in opt-out the average is zero.
        _AverageDrag = _OptOut ? Vector3.zero : totalDrag / _Sensors.Count;
    }

    private void RefreshDragOptOut() {
        var v = _Rigidbody.velocity;
        // Only forward and sideways speed count. Example: 10 m/s straight ahead with ForwardDrag
        // 0.125 gives 1.25 before the DragMult scaling.
        var forwardDrag = Vector3.Dot(v, _Transform.forward) * ForwardDrag;
        var horDrag = Vector3.Dot(v, _Transform.right) * HorizontalDrag;
        _OptOutDrag = _Transform.forward * forwardDrag + _Transform.right * horDrag;
        _OptOutDrag *= _OptOutDragMult;
    }

    private void RefreshAngularDragOptOut() {
        var angularVelocity = _Rigidbody.angularVelocity.y;
        // Yaw rate times the summed shoulder; there is no pitch or roll term.
        var angularDrag = angularVelocity * _OptOutAngularDragShoulder;
        _OptOutAngularDrag = Vector3.up * angularDrag;
    }

    private float CalculateAngularDragShoulder(BuoyancySensor sensor)
    {
        // Horizontal offset of the sensor from the centre of mass.
        var sensorOffset = Vector3.Scale(sensor.transform.position - _Rigidbody.worldCenterOfMass, new Vector3(1f, 0f, 1f));
        var sensorLength = sensorOffset.magnitude;
        var sensorDir = sensorOffset.normalized;
        var forwardness = Mathf.Abs(Vector3.Dot(sensorDir, _Transform.forward));
        var horizontalness = Mathf.Abs(Vector3.Dot(sensorDir, _Transform.right));
        // A sensor lying along forward sweeps sideways when the ship yaws, so it takes
        // HorizontalDrag; a sensor lying along right takes ForwardDrag. Example: 4 m ahead,
        // DragMult 1 and HorizontalDrag 0.75 give 4 * 1 * 0.75 * 0.5 = 1.5.
        var dragCoeff = forwardness * HorizontalDrag + horizontalness * ForwardDrag;
        return sensorLength * sensor.DragMult * dragCoeff *.5f;
    }

    private Vector3 CalculateCenterOfMass(Rigidbody _Rigidbody) {
        var centerOfBouyancy = Vector3.zero;
        foreach (var item in _Sensors) {
            // Averages the sensor offsets in world space and converts them to local space, then
            // adds the local y of the CenterOfMass transform.
            centerOfBouyancy += item.transform.position - _Transform.position;
        }
        centerOfBouyancy /= _Sensors.Count;

        return _Transform.InverseTransformVector(centerOfBouyancy) + Vector3.up * CenterOfMass.localPosition.y;
    }

    private void ApplyRollForce() {
        // Sideways drag along right gives roll about the local forward axis with the opposite
        // sign; Acceleration mode ignores mass.
        var roll = RollCoeff * -Vector3.Dot(_AverageDrag, _Transform.right);
        _Rigidbody.AddRelativeTorque(Vector3.forward * roll, ForceMode.Acceleration);
    }

    private void ApplyBuoyancyForce(BuoyancySensor sensor) {
        // Each sensor supplies its share of the total lift: Integrity * submersion * Volume *
        // density * g / sensor count.
        _Rigidbody.AddForceAtPosition(Vector3.up * sensor.Integrity * sensor.SubmersionRate * Volume * WaterDensity * -Physics.gravity.y / _Sensors.Count, sensor.Position);
    }

    private void ApplyDampingForce(BuoyancySensor sensor) {
        // Opposes the sensor's drag in proportion to how submerged it is, and acts at the
        // submersion centre.
        _Rigidbody.AddForceAtPosition(sensor.SubmersionRate * Volume * -sensor.Drag * WaterDamping / _Sensors.Count, sensor.SubmersionCenter);
    }

    private void ApplyDampingForceOptOut() {
        // Uses 0.5 where the per-sensor form has SubmersionRate, as if the hull were half
        // submerged; there is no division by count because _OptOutDrag is not summed over sensors.
        _Rigidbody.AddForce(.5f * Volume * -_OptOutDrag * WaterDamping);
    }

    private void ApplyDampingTorqueOptOut()
    {
        _Rigidbody.AddTorque(.5f * Volume * -_OptOutAngularDrag * WaterDamping);
    }
}
