// Stand-in for Unity's Rigidbody (3D): torque in acceleration mode changes the angular velocity, capped at maxAngularVelocity.
namespace UnityEngine
{
    public enum ForceMode { Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;

        // Acceleration mode ignores mass: the torque (about local axes) adds torque * dt to the angular velocity.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += transform.rotation * torque * Time.deltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }
}
