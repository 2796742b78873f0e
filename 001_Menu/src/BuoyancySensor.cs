/*
 * One sample point of a floating hull. It measures how much of a vertical span of Height around it
 * lies below y = 0, and the drag from its point velocity along the body axes, for
 * BuoyancyController to turn into forces. Initialize must run first because Position reads the
 * cached Transform.
 */
using UnityEngine;

public class BuoyancySensor : MonoBehaviour {
    public float Height = 1f;
    [Range(0f, 1f)] public float Integrity = 1f;
    [Range(0f, 2f)] public float DragMult = 1f;

    public BuoyancyController Owner { get; private set; }
    public Transform Transform { get; private set; }
    public float SubmersionRate { get; private set; }
    public Vector3 Drag { get; private set; }

    private Vector3 _Speed;
    private Vector3 _SubmersionOffset;
    private float _ForwardDrag;
    private float _HorizontalDrag;
    private float _VerticalDrag;

    public Vector3 Position {
        get { return Transform.position; }
    }

    public Vector3 SubmersionCenter {
        get { return Position + _SubmersionOffset; }
    }

    private float UpperPoint {
        get { return Position.y + Height / 2f; }
    }

    private float LowerPoint {
        get { return Position.y - Height / 2f; }
    }

    public void Initialize(BuoyancyController owner) {
        Owner = owner;
        Transform = transform;
    }

    private float GetSubmersionRate() {
        // Example with Height 1: y = 0 gives 0.5, y = -1 gives 1.5 clamped to 1, and y = 0.5 gives
        // 0.
        return Mathf.Clamp01(-LowerPoint / Height);
    }

    private Vector3 GetSubmersionOffset() {
        // At rate 0.5 the offset is zero; at 1 it is Height/2 along -up, and at 0 it is Height/2
        // along up.
        return -Transform.up * (SubmersionRate - .5f) * Height;
    }

    public void RefreshDrag(Rigidbody rb, Vector3 rbForward, Vector3 rbRight, Vector3 rbUp) {
        _Speed = rb.GetPointVelocity(Position);
        _ForwardDrag = Vector3.Dot(_Speed, rbForward) * Owner.ForwardDrag;
        _HorizontalDrag = Vector3.Dot(_Speed, rbRight) * Owner.HorizontalDrag;
        _VerticalDrag = Vector3.Dot(_Speed, rbUp) * Owner.VerticalDrag;
        // Integrity 1 uses DragMult and Integrity 0 uses 2. Example: DragMult 1 at Integrity 0.5
        // gives 1.5.
        Drag = (rbForward * _ForwardDrag + rbRight * _HorizontalDrag + rbUp * _VerticalDrag) * Mathf.Lerp(2f, DragMult, Integrity);
    }

    public void RefreshSubmersion() {
        SubmersionRate = GetSubmersionRate();
        _SubmersionOffset = GetSubmersionOffset();
    }
}
