/*
 * Pushes the parent Rigidbody along this element's forward axis with a thrust set by rpm and by a
 * curve of forward airspeed, and spins its mesh.
 */
using UnityEngine;

public class PropellerElement : MonoBehaviour
{
    [SerializeField] float radius;
    [SerializeField] float maxThrust;
    [SerializeField] AnimationCurve Ct;
    [SerializeField] float maxVel;

    [SerializeField] Transform mesh;
    const float maxRPM = 3000;
    float rpm;
    float thrust;
    Rigidbody rigidbody;
    
    void Start()
    {
        rigidbody = GetComponentInParent<Rigidbody>();
}

    public void ApplyThrust(float rpm) {

        // This is the airspeed along the thrust axis, and vel / maxVel picks the point on the
        // curve.
        float vel = Vector3.Dot(transform.forward, rigidbody.velocity);
		// Thrust scales with (rpm/maxRPM)^2, so maxRPM gives 1 and 1500 rpm gives 0.25.
		thrust = rpm * rpm/(maxRPM * maxRPM) * Ct.Evaluate(vel / maxVel) * maxThrust;
        rigidbody.AddForceAtPosition(transform.forward * thrust, transform.position);
   
		// The spin per call is capped at 2000 degrees.
		mesh.Rotate(new Vector3(0, 0, Mathf.Min(rpm, 2000)));        




    }

    void OnDrawGizmos()
    {
	}
}
