// Stand-in for the Unity engine's Rigidbody, ForceMode and RigidbodyConstraints (UnityEngine), written for this project's callers.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    // Not simulated: velocities are plain state; a force changes them as one fixed step of the physics
    // engine would (force / mass * Time.fixedDeltaTime, mass 1), and nothing moves the transform by itself.
    public class Rigidbody : Component
    {
        Vector3 linear;
        Vector3 angular;

        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 velocity
        {
            get { return linear; }
            set { linear = Freeze(value, RigidbodyConstraints.FreezePositionX); }
        }

        public Vector3 angularVelocity
        {
            get { return angular; }
            set { angular = Freeze(value, RigidbodyConstraints.FreezeRotationX); }
        }

        // Zeroes the axes frozen by the three constraint flags starting at firstX.
        Vector3 Freeze(Vector3 v, RigidbodyConstraints firstX)
        {
            int c = (int)constraints, f = (int)firstX;
            if ((c & f) != 0) v.x = 0f;
            if ((c & (f << 1)) != 0) v.y = 0f;
            if ((c & (f << 2)) != 0) v.z = 0f;
            return v;
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity = linear + force * Time.fixedDeltaTime;
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (!isKinematic) angularVelocity = angular + torque * Time.fixedDeltaTime;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }
    }
}
