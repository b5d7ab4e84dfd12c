/*
 * Models a tapered wing as numSections spanwise strips and applies lift and drag at each strip
 * every physics step. Initialize lays the strips out along the negative right axis, blends each
 * chord from root to tip, and flags strips inside the control-surface and flap ranges; Start and
 * OnValidate both call it, so inspector edits rebuild the layout. GetForces, run from FixedUpdate
 * or Simulate, uses one angle of attack for the whole element and adds the angles set through
 * SetControlAngle and SetFlapAngle only on flagged strips.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AirfoilElement : MonoBehaviour
{
    [SerializeField] float span;
    [SerializeField] float rootChord, tipChord;

    /// <summary>
    /// Distances from the root along the span; a strip is flagged only if it lies strictly inside
    /// the range.
    /// </summary>
    [SerializeField] float surfaceStart, surfaceEnd;
    [SerializeField] float flapStart, flapEnd;

    [SerializeField] AnimationCurve rootCl;
    [SerializeField] AnimationCurve rootCd;

    [SerializeField] float controlScale;

    [SerializeField] int numSections;

    float controlAngle;
    float flapAngle;

    float sectionLength;
    AirfoilSection[] sections;

    Rigidbody rigidbody;

    public void SetControlAngle(float angle)
    {
        controlAngle = angle;
    }

    public void SetFlapAngle(float angle)
    {
        flapAngle = angle;
    }

    void Initialize()
    {
        rigidbody = GetComponentInParent<Rigidbody>();
        sections = new AirfoilSection[numSections];

        // Kept signed through the loop so that a negative span places strips along positive right;
        // it is made positive afterwards for area and gizmo widths.
        sectionLength = span / numSections;

        for(int i = 0; i < numSections; i++)
        {
            AirfoilSection section = new AirfoilSection();

            // With span 10 and 5 strips, each strip is 2 long and centres sit 1, 3, 5, 7 and 9
            // from the root.
            section.center = transform.position - transform.right * (i * sectionLength + (sectionLength/2f));
            section.center = transform.InverseTransformPoint(section.center);
            // Blends at the strip's inboard fraction: root 2, tip 1 and 5 strips give chords 2,
            // 1.8, 1.6, 1.4 and 1.2, never reaching tipChord.
            section.meanChord = Mathf.Lerp(rootChord, tipChord, i / (float)numSections);
            // Centres are stored in local space and moved forward by a quarter chord, which is
            // where the forces are applied.
            section.center += Vector3.forward * section.meanChord * 0.25f;

            // With strips 2 long and the range 4 to 10, only the strip from 6 to 8 qualifies,
            // because the comparisons are strict at both ends.
            section.isControlSurface = sectionLength * i > surfaceStart && sectionLength * (i+1) < surfaceEnd;

            section.isFlap = sectionLength * i > flapStart  && sectionLength * (i+1) < flapEnd;

            sections[i] = section;
        }
        sectionLength = Mathf.Abs(sectionLength);
    }

    void GetForces()
    {

        // Only the forward component of velocity sets dynamic pressure, so sideways or vertical
        // motion adds no force.
        float sqrV = Vector3.Project(rigidbody.velocity, transform.forward).sqrMagnitude;
        // Vector3.Angle is unsigned, from 0 to 180 degrees, so the curves are indexed in degrees
        // and never see a negative angle.
        float aoa = Vector3.Angle(transform.forward, Vector3.ProjectOnPlane(rigidbody.velocity, transform.right)); // Angle of attack

        float totalLift = 0f;
        float totalDrag = 0f;
        for(int i = 0; i < numSections; i++)
        {
            float angle = aoa;
            float controlSign = 1f;

            // Control Surfaces
            if(sections[i].isControlSurface)
            {
                // The deflection is added and then the result is made positive, so the curves only
                // see magnitudes.
                angle += controlAngle * controlScale;
                controlSign = Mathf.Sign(angle);
                angle = Mathf.Abs(angle);
            }
            float lcs = 1f;
            float dcs = 1f;

            if(sections[i].isFlap)
            {
                // Flapped strips shift the angle and scale lift; flapAngle 20 at a positive angle
                // gives lcs 1 + 0.1 + 0.04 = 1.14.
                angle += flapAngle / Mathf.PI;
                lcs += 0.005f * flapAngle * Mathf.Sign(angle);
                lcs += 0.002f * flapAngle;
                angle = Mathf.Abs(angle);
            }

            // Lift is later negated, so it points against the velocity's component along up,
            // tilted by the control angle; sinking gives lift along positive up.
            Vector3 liftDirection = Mathf.Sign(Vector3.Dot(rigidbody.velocity, (Quaternion.AngleAxis(-controlAngle, transform.right) * transform.up))) * transform.up;
            Vector3 dragDirection = Mathf.Sign(Vector3.Dot(transform.forward, rigidbody.velocity)) * -transform.forward;

            // Strip area is meanChord times sectionLength, and density is the fixed
            // AtmoshphereData.density, not GetDensity.
            float Lift = Aerodynamics.CalculateAeroForce(rootCl.Evaluate(angle) * lcs, sections[i].meanChord * sectionLength, AtmoshphereData.density, sqrV);
            float Drag = Aerodynamics.CalculateAeroForce(rootCd.Evaluate(angle) * dcs, sections[i].meanChord * sectionLength, AtmoshphereData.density, sqrV);

            Vector3 liftFinal = -liftDirection * Lift;
            Vector3 dragFinal = dragDirection * Drag;

            Debug.DrawRay(transform.TransformPoint(sections[i].center), liftFinal/1000f, Color.cyan);
            Debug.DrawRay(transform.TransformPoint(sections[i].center), dragFinal/1000f, Color.red);

            // Forces go in at each strip's world position, so unequal strips produce roll and
            // pitch torque.
            rigidbody.AddForceAtPosition(liftFinal + dragFinal, transform.TransformPoint(sections[i].center));


            totalLift += Lift;
            totalDrag += Drag;
        }
    }

    void Start()
    {
        Initialize();
    }

    void OnValidate()
    {
        Initialize();
    }

    void FixedUpdate()
    {
        GetForces();
    }

    /// <summary>
    /// Each call adds a full set of forces on top of those from FixedUpdate.
    /// </summary>
    public void Simulate()
    {
        GetForces();
    }

    void OnDrawGizmos()
    {
        for(int i = 0; i < numSections; i++)
        {
            Gizmos.color = Color.cyan;
            Vector3 position = transform.TransformPoint(sections[i].center);
            Gizmos.DrawWireSphere(position, 0.05f);
            float half = sectionLength/2f;

            Vector3 a = position - transform.right*half + transform.forward * sections[i].meanChord * 0.25f;
            Vector3 b = position - transform.right*half - transform.forward * sections[i].meanChord * 0.75f;
            Vector3 c = position + transform.right*half + transform.forward * sections[i].meanChord * 0.25f;
            Vector3 d = position + transform.right*half - transform.forward * sections[i].meanChord * 0.75f;

            Gizmos.DrawLine(a, b);
            Gizmos.DrawLine(c, d);
            Gizmos.DrawLine(a, c);

            // The trailing edge is drawn blue on control surfaces, green on flaps (flap wins) and
            // cyan otherwise.
            Gizmos.color = sections[i].isControlSurface ? Color.blue : Color.cyan;

            if(sections[i].isFlap)
                Gizmos.color = Color.green;
            Gizmos.DrawLine(b, d);
        }

        Gizmos.DrawLine(transform.position, transform.position + -transform.right * span);
    }
}
