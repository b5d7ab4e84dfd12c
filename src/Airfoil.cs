/*
 * Applies lift along its own up axis and drag against its own forward axis to the parent Rigidbody
 * each physics step, both scaled by half density times area times squared speed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Airfoil : MonoBehaviour
{
    public float span, chord, thickness;

    public AnimationCurve CL;
    public AnimationCurve CD;

    float area;

    Rigidbody rb;

    void Start()
    {
        area = span * chord;
        rb = GetComponentInParent<Rigidbody>();

    }

    void FixedUpdate()
    {
        // The curve input is 1 minus the cosine of the body's angle to its velocity: 0 straight
        // ahead, 0.5 at 60 degrees, 1 at 90.
        float lift = CL.Evaluate(1-Vector3.Dot(rb.transform.forward, rb.velocity.normalized)) * rb.velocity.sqrMagnitude * 0.5f * AtmoshphereData.density * area;
        float drag = CD.Evaluate(1-Vector3.Dot(rb.transform.forward, rb.velocity.normalized)) * rb.velocity.sqrMagnitude * 0.5f * AtmoshphereData.density * area;

        Debug.DrawRay(transform.position, transform.up * lift, Color.cyan);
        Debug.DrawRay(transform.position, transform.forward * -drag, Color.red);

        // Applied in the directions drawn by the debug rays above.
        rb.AddForceAtPosition(transform.up * lift, transform.position);
        rb.AddForceAtPosition(transform.forward * -drag, transform.position);
    }
}
