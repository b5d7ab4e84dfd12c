/*
 * Steerable landing wheel that also toggles a brake, shows skid particles and adds drag. Q and E
 * move a steering position between -1 and 1; the mesh yaws one way and the WheelCollider is
 * steered by the opposite angle. Q and E are also the rudder keys in Aircraft, so steering and
 * rudder move together. FixedUpdate adds quadratic drag against the full velocity while the gear
 * is extended.
 */
using UnityEngine;

public class DebugLandingGear : MonoBehaviour
{
    public float range = 15f;
    public float sensitivity = 10f;

    public ParticleSystem skidEffect;

    float position;

    WheelCollider wheel;

    public float frontalArea = 1f;
    public float Cd = 0.5f;

    new Rigidbody rigidbody;

    public bool hasBrake;

    public bool brakeOn;

    bool isExtended;

    // Start is called before the first frame update
    void Start()
    {
        isExtended = true;
        rigidbody = GetComponentInParent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKey(KeyCode.Q))
        {
            // Moves at 1 per second, so holding Q for 1 s from centre reaches full lock of range
            // degrees.
            position = Mathf.Clamp(position + Time.deltaTime, -1f, 1f);
        }
        if (Input.GetKey(KeyCode.E))
        {
            position = Mathf.Clamp(position - Time.deltaTime, -1f, 1f);
        }

        Vector3 angles = transform.localEulerAngles;
        angles.y = range * position;
        transform.localEulerAngles = angles;

        if(wheel == null)
        {
            wheel = GetComponent<WheelCollider>();
        }

        wheel.steerAngle = -position * range;

        // Only gear with hasBrake toggles; releasing the brake also sets a motor torque of 1.
        if(Input.GetKeyDown(KeyCode.B) && hasBrake)
        {
            if(brakeOn)
            {
                brakeOn = false;
                wheel.brakeTorque = 0f;
                wheel.motorTorque = 1f;
            }
            else
            {
                brakeOn = true;
                wheel.brakeTorque = 10000f;
            }
        }

        WheelHit hit;

        if(wheel.isGrounded && wheel.GetGroundHit(out hit))
        {
            // Skid particles start when forward slip exceeds 0.9 or sideways slip exceeds 1, and
            // stop otherwise.
            if(Mathf.Abs(hit.forwardSlip) > 0.9f || Mathf.Abs(hit.sidewaysSlip) > 1f)
            {
                if(!skidEffect.isPlaying)
                    skidEffect.Play();
            }
            else if(skidEffect.isPlaying)
            {
                skidEffect.Stop();
            }
        }
    }

    void FixedUpdate()
    {
        if(isExtended)
        {
            float magnitude = rigidbody.velocity.magnitude;
            // Skipping zero speed avoids dividing by zero when normalising.
            if(magnitude > 0f)
            {
                Vector3 dragDirection = -rigidbody.velocity/magnitude;
                // At 40 m/s with Cd 0.5, area 1 and density 1.225 this gives 490 N.
                Vector3 drag = dragDirection * Aerodynamics.CalculateAeroForce(Cd, frontalArea, AtmoshphereData.density, magnitude * magnitude);

                rigidbody.AddForceAtPosition(drag, transform.position);
                Debug.DrawRay(transform.position, drag/1000f, Color.red);
            }
        }
    }

}
