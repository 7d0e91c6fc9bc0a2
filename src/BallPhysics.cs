/*
 * Gives the ball its visual spin. ResolveCollision sets AngularVelocity from the contact velocity
 * and normal, and each FixedUpdate integrates that spin into the transform's rotation directly,
 * not through the Rigidbody. Fast spins are damped every step.
 */
using UnityEngine;

public class BallPhysics : MonoBehaviour
{
    /// <summary>
    /// Written by ResolveCollision and integrated each physics step; it persists between contacts.
    /// </summary>
    public Vector3 AngularVelocity;
    private Rigidbody ballRigidbody;

    public float MaxAngular = 1f;
    [SerializeField] private bool enableBallRotation = true;

    void Start()
    {
        ballRigidbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (enableBallRotation)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
            IntegrateAngularVelocity(Time.deltaTime);
        }
    }

    /// <summary>
    /// The velocity is shrunk by 0.5^deltaTime (about 0.986 at a 0.02 s step), and spin is its
    /// cross product with the inverted normal times 2.5. For example, unit speed along +x on flat
    /// ground gives (0,0,-2.5).
    /// </summary>
    public void ResolveCollision(Vector3 velocity, Vector3 normal, float dragCoeff = 1f)
    {
        float drag = 0.5f;
        var slipVelocity = Mathf.Pow(1 - drag, Time.deltaTime) * velocity;
        AngularVelocity = Vector3.Cross(slipVelocity , (-normal)) * 2.5f;
    }

    private Vector3 ClampVector3(Vector3 vec, float max)
    {
        float x = Mathf.Clamp(vec.x, 0.0f, max);
        float y = Mathf.Clamp(vec.y, 0.0f, max);
        float z = Mathf.Clamp(vec.z, 0.0f, max);

        return new Vector3(x, y, z);
    }

    private void IntegrateAngularVelocity(float timestep)
    {
        var rotation = transform.rotation;
        var angularVelocity = AngularVelocity;
        // Quaternion derivative from angular velocity, half the product of the spin and the
        // rotation; one Euler step, then renormalized so the rotation stays unit length.
        Vector4 q = new Vector4(
            angularVelocity.x * rotation.w + angularVelocity.y * rotation.z - angularVelocity.z * rotation.y,
            -angularVelocity.x * rotation.z + angularVelocity.y * rotation.w + angularVelocity.z * rotation.x,
            angularVelocity.x * rotation.y - angularVelocity.y * rotation.x + angularVelocity.z * rotation.w,
            -angularVelocity.x * rotation.x - angularVelocity.y * rotation.y - angularVelocity.z * rotation.z) * 0.5f;

        // The rotation is copied into a Vector4 so the Euler step can change each component and
        // then renormalise.
        Vector4 r = new Vector4(rotation.x, rotation.y, rotation.z, rotation.w);
        r.x += q.x * timestep;
        r.y += q.y * timestep;
        r.z += q.z * timestep;
        r.w += q.w * timestep;

        // The rotation is written back only when the squared length is above Mathf.Epsilon, so the
        // renormalising division never divides by zero.
        float sqMag = Vector4.Dot(r, r);
        if (sqMag > Mathf.Epsilon)
        {
            r *= 1 / Mathf.Sqrt(sqMag);
            transform.rotation = new Quaternion(r.x, r.y, r.z, r.w);
        }

        // Decay per step: above 20 the spin is multiplied by 0.9, between 10 and 20 by 0.98, and
        // at 10 or below it is not damped at all. For example, 25 goes to 22.5, 20.25 and then
        // 18.2.
        if(AngularVelocity.magnitude > 20)
        {
            AngularVelocity *= 0.9f;
        }

        else if(AngularVelocity.magnitude > 10)
        {
            AngularVelocity *= 0.98f;
        }
    }
}
