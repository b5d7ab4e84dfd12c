/*
 * Drives a player-owned aircraft on the client that has Mirror authority. Start connects the scene
 * gauges and the debug text and creates a chase camera. Update turns held keys into throttle and
 * control-surface positions, LateUpdate prints flight data, and FixedUpdate spins the propeller
 * and pushes the body forward. Lift and drag are not computed here: positions go to the
 * AirfoilElement wings and stabilizers through SetControlAngle and SetFlapAngle, and those
 * elements apply their own forces. Each callback returns on copies without authority before it
 * touches rigidbody, gauges or display, which Start sets only on the owning client.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;

/// <summary>
/// magnitude of force = lift/-drag coefficient * fluid density * wing area * 0.5 * velocity^2
/// 
/// coefficient of lift dependant on airflow angle and wing cross section
/// 
/// angle of induced drag = coefficient of drag/coefficient of lift
/// induced drag = lift * tan(angle of induced)
/// coefficient of drag = base drag + induced drag
/// 
/// </summary>

public class Aircraft : NetworkBehaviour
{
    [SerializeField] AirfoilElement portWing;
    [SerializeField] AirfoilElement stbdWing;
    [SerializeField] AirfoilElement verticalStab;
    [SerializeField] AirfoilElement[] horizontalStab = new AirfoilElement[2];

    [SerializeField] Transform[] aileronModel;
    [SerializeField] Transform[] elevatorModel;
    [SerializeField] Transform rudderModel;
    [SerializeField] Transform[] flapModel;

    [SerializeField] EngineElement engine;
    [SerializeField] PropellerElement prop;

    /// <summary>
    /// Symmetric limits for the aileron, elevator and rudder positions, in the units passed to
    /// SetControlAngle; flapRange is only an upper bound because flaps clamp from 0.
    /// </summary>
    [SerializeField] float aileronRange;
    [SerializeField] float aileronDiff;
    [SerializeField] float elevatorRange;
    [SerializeField] float RudderRange;
    [SerializeField] float flapRange;

    /// <summary>
    /// Rate per second at which a held key moves a control position; with 20 and a 0.05 s frame,
    /// one frame moves a surface by 1.
    /// </summary>
    [SerializeField] float controlSensitivity;

    [SerializeField] float deadzone;

    /// <summary>
    /// Positions build up while keys are held and stay where they were left on release; nothing
    /// here recentres them.
    /// </summary>
    float aileronPosition;
    float elevatorPosition;
    float rudderPosition;
    float flapPosition;

    Rigidbody rigidbody;
    Text display;

    public float maxThrust;
    public float maxFlow;
    public AnimationCurve CT;
    float throttle;

    UpdateGauges gauges; 

    private void Start()
    {
        if(!hasAuthority){ return; }
        rigidbody = GetComponent<Rigidbody>();
        // Requires scene objects named Gauges and DebugDisplay; GameObject.Find returns null
        // otherwise and the GetComponent call then throws.
        gauges = GameObject.Find("Gauges").GetComponent<UpdateGauges>();
        // init must run before updateGauges, which Update calls every frame.
        gauges.init(rigidbody);

        throttle = 0;

        display = GameObject.Find("DebugDisplay").GetComponent<Text>();

        // Camera Offset and Creation
        GameObject cam = new GameObject("camera");
        cam.AddComponent<Camera>();
        Vector3 offset = new Vector3(0f, 10f, -30f);
        Quaternion rot = Quaternion.identity;
        // The template camera is cloned as a child of this aircraft at a fixed offset from it,
        // then the template is destroyed so only the child camera remains.
        Instantiate(cam, transform.position + offset, rot, transform);
        Destroy(cam);
    }

    void Update()
    {
        if(!hasAuthority){ return; }
        gauges.updateGauges();
        // Flap meshes are set every frame from flapPosition on local X, so the visuals follow the
        // flap even on frames without flap input.
        if(flapModel != null)
        {
            for(int i = 0; i < flapModel.Length; i++)
            {
                Vector3 ang = flapModel[i].localEulerAngles;
                ang.x = -flapPosition;
                flapModel[i].localEulerAngles = ang;
            }
        }

        // Player Control
        if(Input.GetKey(KeyCode.W))
        {
            // W raises throttle by 1 per second (idle to full in 1 s) and moves the elevator
            // positive at the same time; S below lowers both, and there is no separate throttle
            // key.
            throttle += Time.deltaTime;
            throttle = Mathf.Clamp(throttle, 0f, 1f);
            elevatorPosition = Mathf.Clamp(elevatorPosition + controlSensitivity * Time.deltaTime, -elevatorRange, elevatorRange);
            // Both halves get the same angle, so horizontalStab needs at least two entries.
            horizontalStab[0].SetControlAngle(elevatorPosition);
            horizontalStab[1].SetControlAngle(elevatorPosition);
        }
        if(Input.GetKey(KeyCode.S))
        {
            throttle -= Time.deltaTime;
            throttle = Mathf.Clamp(throttle, 0f, 1f);
            elevatorPosition = Mathf.Clamp(elevatorPosition - controlSensitivity * Time.deltaTime, -elevatorRange, elevatorRange);
            horizontalStab[0].SetControlAngle(elevatorPosition);
            horizontalStab[1].SetControlAngle(elevatorPosition);
        }

        if(Input.GetKey(KeyCode.A))
        {
            aileronPosition = Mathf.Clamp(aileronPosition + controlSensitivity * Time.deltaTime, -aileronRange, aileronRange);
            // The port wing gets the negated position, so the two ailerons deflect in opposite
            // directions and roll the aircraft.
            portWing.SetControlAngle(-aileronPosition);
            stbdWing.SetControlAngle(aileronPosition);
        }
        if(Input.GetKey(KeyCode.D))
        {
            aileronPosition = Mathf.Clamp(aileronPosition - controlSensitivity * Time.deltaTime, -aileronRange, aileronRange);
            portWing.SetControlAngle(-aileronPosition);
            stbdWing.SetControlAngle(aileronPosition);
        }

        if(Input.GetKey(KeyCode.Q))
        {
            rudderPosition = Mathf.Clamp(rudderPosition + controlSensitivity * Time.deltaTime, -RudderRange, RudderRange);
            verticalStab.SetControlAngle(rudderPosition);
        }
        if(Input.GetKey(KeyCode.E))
        {
            rudderPosition = Mathf.Clamp(rudderPosition - controlSensitivity * Time.deltaTime, -RudderRange, RudderRange);
            verticalStab.SetControlAngle(rudderPosition);
        }

        if(Input.GetKey(KeyCode.F))
        {
            // Flaps clamp to the range 0 through flapRange, so they only extend one way.
            flapPosition = Mathf.Clamp(flapPosition + controlSensitivity * Time.deltaTime, 0, flapRange);
            portWing.SetFlapAngle(flapPosition);
            stbdWing.SetFlapAngle(flapPosition);
        }
        if(Input.GetKey(KeyCode.V))
        {
            flapPosition = Mathf.Clamp(flapPosition - controlSensitivity * Time.deltaTime, 0, flapRange);
            portWing.SetFlapAngle(flapPosition);
            stbdWing.SetFlapAngle(flapPosition);
        }
    }

    private void LateUpdate()
    {
        if(!hasAuthority){ return; }
        // Each speed is the length of a projection, so its sign is lost: flying backwards or
        // sinking still shows a positive value.
        float f = Vector3.Project(rigidbody.velocity, transform.forward).magnitude;
        float side = Vector3.Project(rigidbody.velocity, transform.right).magnitude;
        float h = Vector3.Project(rigidbody.velocity, transform.up).magnitude;

        // 2.23693629 converts m/s to mph and 3.28 converts metres to feet; 50 m/s forward shows
        // Airspeed 112mph, groundspeed counts only horizontal velocity, and altitude is world Y
        // rather than height above ground.
        display.text = "Airspeed: " + (f*2.23693629f).ToString("f0") + "mph" +
         "\nGroundspeed: " + Vector3.ProjectOnPlane(rigidbody.velocity*(2.23693629f), Vector3.up).magnitude.ToString("f0") + "mph" +
         "\nAltitude: " + (transform.position.y*3.28f).ToString("f0") + "feet" +
         "\nSideslip: " + side.ToString("f1") + "m/s" + 
         "\nVerticalSlip: " + h.ToString("f1") + "m/s";
    }

    // Thrust + Propeller Rotation
    void FixedUpdate(){
        // transform.Find searches only direct children, so the propeller mesh must be a child
        // named exactly proppeler; it is looked up again every physics step.
        Transform proppeler = transform.Find("proppeler");

        // Propeller
        float thrust = throttle * maxThrust;
        Debug.LogError(throttle);
        // Spins throttle times 50 degrees about world Y per physics step, so at full throttle and
        // a 0.02 s step that is 2500 degrees per second.
        proppeler.Rotate(new Vector3(0, throttle * 50f, 0f), Space.World);

        // Thrust        
        if(!hasAuthority){ return; }
        // Thrust acts at the centre of mass along the current nose direction, so it adds no
        // torque.
        rigidbody.AddForce(rigidbody.transform.forward*thrust);
    }
}
