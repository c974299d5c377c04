using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    private Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // This is raised so the spin is not capped by Unity's low default limit.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Torque is applied about the local X axis. Acceleration mode ignores mass, and Up
            // spins toward negative X.
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // The per object material motion vector feature depends on the motion of the object
        // In this case, as we can't use a transformation animation to make the object move
        // We're changing a shader property to appromixate the object's speed
        float motionAmount = -m_Rigidbody.angularVelocity.x / 100f;
        // The renderer is optional; without one only the physics runs.
        if(motionVectorRenderer)
        {
            // For example, an angular X of -20 rad/s gives 0.2, while -50 gives 0.5, which is
            // clamped to 0.25.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
        }
    }

    static class Uniforms
    {
        /// <summary>
        /// The ID is hashed once instead of on every SetFloat call.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
