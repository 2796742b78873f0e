// Stand-in for the Unity engine's API: physics. Rigidbodies and colliders keep the values set on them; no simulation runs
// and queries answer that nothing is there (Physics.Raycast is false).
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionY = 4,
        FreezeRotationX = 16,
        FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private RigidbodyConstraints m_Constraints;
        [NonSerialized] private Vector3 _Velocity;
        [NonSerialized] private Vector3 _AngularVelocity;

        public float mass { get => m_Mass; set => m_Mass = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }
        public bool detectCollisions { get; set; } = true;
        public Vector3 velocity { get => _Velocity; set => _Velocity = value; }
        public Vector3 angularVelocity { get => _AngularVelocity; set => _AngularVelocity = value; }
        public Vector3 centerOfMass { get; set; }
        /// <summary>
        /// centerOfMass defaults to the object's origin here, while Unity computes it from the
        /// attached colliders until it is set.
        /// </summary>
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        /// <summary>
        /// The body moves at once here, while Unity moves it during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        // Forces change the velocity at once, as one fixed step of the engine would.
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        /// <summary>
        /// Velocity changes even on a kinematic body, while Unity ignores forces on one.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => _Velocity += VelocityChange(force, mode);

        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);

        public void AddTorque(Vector3 torque, ForceMode mode) => _AngularVelocity += VelocityChange(torque, mode);

        public void AddRelativeTorque(Vector3 torque) => AddTorque((transform.rotation * torque), ForceMode.Force);

        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => AddTorque((transform.rotation * torque), mode);

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode) => AddRelativeTorque(new Vector3(x, y, z), mode);

        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForceAtPosition(force, position, ForceMode.Force);

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        Vector3 VelocityChange(Vector3 value, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return value * Time.fixedDeltaTime / m_Mass;
                case ForceMode.Acceleration: return value * Time.fixedDeltaTime;
                case ForceMode.Impulse: return value / m_Mass;
                default: return value;
            }
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint) => _Velocity + Vector3.Cross(_AngularVelocity, worldPoint - worldCenterOfMass);
    }

    public class Collider : Component
    {
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class MeshCollider : Collider
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// This gives the collider's transform, whereas Unity gives the transform of the attached
        /// rigidbody when there is one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => false;

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => false;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
