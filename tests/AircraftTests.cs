/*
 * Tests of the flight game's behaviours, run in the test engine: each builds a scene or a bare
 * rigid body, configures components by member name, then advances game time with Hold, Engine.Run
 * or Engine.Frame. It then checks velocities, drawn gizmos, gauge needles, sounds, and which
 * networked copy responds. The expected velocities treat each body as mass 1 without gravity and
 * each frame as 0.02 s, so a force F changes velocity by F * 0.02 per frame. The network tests
 * start a host, whose own client alone has authority, and then add more clients.
 */
using System.Linq;
using System.Reflection;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AircraftTests : EngineTest
{
    [Fact]
    public void OwnAircraftSpeedsUpOnWAndAnotherPlayersCopyOnlySpinsItsPropeller()
    {
        // The host's own client gets the aircraft with authority; the extra client's aircraft is
        // the copy that the assertions below treat as another player's.
        FlightScene.Build().StartHost();
        new GameObject("Client").AddComponent<NetworkManagerFlight>().StartClient();
        Aircraft[] aircraft = Object.FindObjectsOfType<Aircraft>();
        Aircraft own = aircraft.Single(a => a.hasAuthority), copy = aircraft.Single(a => !a.hasAuthority);
        // throttle is a private instance field, so reflection both seeds the copy's value and
        // reads it back at the end to show that W did not reach it.
        FieldInfo throttle = typeof(Aircraft).GetField("throttle", BindingFlags.Instance | BindingFlags.NonPublic);
        throttle.SetValue(copy, 0.5f);
        // The propeller's rotation is recorded before any frame, so the end can show that the
        // copy's propeller still turns at its seeded half throttle.
        Quaternion propeller = copy.transform.Find("proppeler").localRotation;

        Hold(1f, KeyCode.W);

        // Airspeed is the velocity along the nose; 2.23693629 converts m/s to mph, so 10 m/s would
        // show as "Airspeed: 22mph" at f0 rounding.
        float airspeed = Vector3.Dot(own.GetComponent<Rigidbody>().velocity, own.transform.forward);
        Assert.True(airspeed > 0.5f, "airspeed " + airspeed);
        Assert.StartsWith("Airspeed: " + (airspeed * 2.23693629f).ToString("f0") + "mph\n", GameObject.Find("DebugDisplay").GetComponent<Text>().text);
        // Only the owned aircraft carries the camera clone, 10 up and 30 behind in its local frame
        // and unrotated.
        Transform camera = own.transform.Find("camera(Clone)");
        Near(new Vector3(0f, 10f, -30f), camera.localPosition);
        Assert.Equal(Quaternion.identity, camera.localRotation);
        Assert.NotEqual(0f, GameObject.Find("VertSpeed Needle").transform.localEulerAngles.z);

        Assert.Equal(0.5f, throttle.GetValue(copy));
        // The copy keeps its 0.5 throttle yet stays under 0.1 m/s forward, so only its propeller
        // animation responds.
        Assert.True(Vector3.Dot(copy.GetComponent<Rigidbody>().velocity, copy.transform.forward) < 0.1f);
        Assert.NotEqual(propeller, copy.transform.Find("proppeler").localRotation);
        Assert.Null(copy.transform.Find("camera(Clone)"));
    }

    [Fact]
    public void EachClientGetsAnAircraftAtTheNextSpawnPointUntilNoneIsLeft()
    {
        NetworkManagerFlight host = FlightScene.Build();
        host.StartHost();
        NetworkManagerFlight[] clients = new NetworkManagerFlight[3];
        // The host's own client already holds the first aircraft, so with these three there are
        // four connections.
        for (int i = 0; i < 3; i++)
        {
            clients[i] = new GameObject("Client").AddComponent<NetworkManagerFlight>();
            clients[i].StartClient();
        }

        Aircraft[] aircraft = Object.FindObjectsOfType<Aircraft>();
        // Only three aircraft and three players result: the fourth connection finds no spawn point
        // left and holds no player, and numPlayers does not count it.
        Assert.Equal(3, aircraft.Length);
        Assert.Equal(3, host.numPlayers);
        for (int i = 0; i < 3; i++)
        {
            // Found aircraft i matches spawn position i, host first, so the list follows spawn
            // order.
            Near(host.spawnPositions[i].position, aircraft[i].transform.position);
        }
        // Only the host's aircraft has authority, since hasAuthority compares against the host's
        // own connection.
        Assert.Equal(new[] { true, false, false }, aircraft.Select(a => a.hasAuthority));

        // The first extra client leaves, destroying the second aircraft; the host's aircraft and
        // the third remain, and numPlayers drops to 2.
        clients[0].StopClient();
        Assert.Equal(new[] { aircraft[0], aircraft[2] }, Object.FindObjectsOfType<Aircraft>());
        Assert.Equal(2, host.numPlayers);
    }

    /// <summary>
    /// A 4 m span in 4 sections with a 1 m chord gives each section 1 m² of area. The flap spans
    /// 0..3 and the control surface 1..4. Read at 10 degrees, the curves give CL 1 and CD 0.2,
    /// halfway along their rises from 0 to 2 and from 0.1 to 0.3.
    /// </summary>
    static AirfoilElement Wing(Rigidbody body)
    {
        return On<AirfoilElement>(body)
            .Set("span", 4f).Set("rootChord", 1f).Set("tipChord", 1f).Set("numSections", 4)
            .Set("surfaceStart", 1f).Set("surfaceEnd", 4f).Set("flapStart", 0f).Set("flapEnd", 3f)
            .Set("rootCl", FlightScene.Curve(0f, 0f, 20f, 2f)).Set("rootCd", FlightScene.Curve(0f, 0.1f, 20f, 0.3f)).Set("controlScale", 1f);
    }

    [Fact]
    public void WingSectionsGetLiftAndDragAtTheirCentresAndOnlyStrictlyInsideSurfacesDeflect()
    {
        // 20 m/s along the chord while sinking: 10 degrees angle of attack, CL 1, CD 0.2, and
        // 0.5 * 1.225 * 20^2 * 1 m^2 = 245 N per unit coefficient. Rays are drawn at force / 1000.
        Rigidbody body = Body(new Vector3(0f, -20f * 0.17632698f, 20f));
        // Kinematic, so the forces of one frame leave the velocity, and with it the angle of
        // attack, unchanged for the next frame.
        body.isKinematic = true;
        AirfoilElement wing = Wing(body);
        Engine.Frame();

        // Lift rays are cyan and drag rays red, one of each per section in span order.
        Gizmos.Shape[] lift = Drawn("ray", Color.cyan), drag = Drawn("ray", Color.red);
        for (int i = 0; i < 4; i++)
        {
            // Sections run along -x from the root; each centre sits mid-section (0.5, 1.5, ...)
            // and 0.25 ahead, a quarter of the 1 m chord.
            Near(new Vector3(-(i + 0.5f), 0f, 0.25f), lift[i].from);
            // 245 N × CL 1 / 1000 = 0.245 straight up; 245 N × CD 0.2 / 1000 = 0.049 straight back
            // along -z.
            Near(new Vector3(0f, 0.245f, 0f), lift[i].to - lift[i].from);
            Near(new Vector3(0f, 0f, -0.049f), drag[i].to - drag[i].from);
        }

        // Section 1 alone lies strictly inside the flap range 0..3, section 2 alone inside the
        // control range 1..4.
        wing.SetControlAngle(5f);
        wing.SetFlapAngle(30f);
        Engine.Frame();
        float[] lifts = Drawn("ray", Color.cyan).Select(r => (r.to - r.from).y).ToArray();
        // Sections 0 and 3 each touch a range end, so neither surface deflects them and their lift
        // stays 0.245.
        Assert.Equal(0.245f, lifts[0], 3);
        Assert.Equal(0.245f * 1.9549297f * 1.21f, lifts[1], 3);
        // 1.5 equals CL at 15 degrees on the linear root curve, that is 10 plus the 5-degree
        // control angle, over CL 1 at 10 degrees.
        Assert.Equal(0.245f * 1.5f, lifts[2], 3);
        Assert.Equal(0.245f, lifts[3], 3);
    }

    [Fact]
    public void WingSimulateAppliesOneMoreStepAndGizmosShowTheSections()
    {
        // Turned to face +x, the wing runs along +z with each centre a quarter chord ahead.
        Rigidbody body = Body(new Vector3(20f, 0f, 0f));
        // Yaw 90 turns local -x, the span, to +z and local +z, the chord, to +x, so the 20 m/s
        // velocity runs along the chord at zero angle of attack.
        body.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        AirfoilElement wing = Wing(body);
        Engine.DrawGizmos();
        // Each section centre is drawn as a cyan wire sphere; (0.25, 0, i + 0.5) is the local
        // point (-(i + 0.5), 0, 0.25) turned by the yaw.
        Gizmos.Shape[] centres = Drawn("wire sphere", Color.cyan);
        for (int i = 0; i < 4; i++)
        {
            Near(new Vector3(0.25f, 0f, i + 0.5f), centres[i].from);
        }
        Assert.Single(Drawn("line", Color.blue));
        Assert.Single(Drawn("line", Color.green));

        // Along the chord: no lift, and 4 sections of 0.1 * 245 N drag, applied twice in the step.
        wing.Simulate();
        Engine.Frame();
        // At zero angle CL is 0 and CD 0.1: 4 × 24.5 N = 98 N, counted twice over one 0.02 s frame
        // on mass 1, gives 20 - 3.92 = 16.08 m/s.
        Assert.Equal(20f - 2f * 98f * 0.02f, body.velocity.x, 3);
    }

    [Fact]
    public void AirfoilPushesUpAndBackFromItsCurves()
    {
        Rigidbody body = Body(new Vector3(0f, 0f, 10f));
        Airfoil airfoil = On<Airfoil>(body);
        airfoil.span = 2f;
        airfoil.chord = 1f;
        airfoil.CL = FlightScene.Curve(0f, 0.5f, 2f, 0f);
        airfoil.CD = FlightScene.Curve(0f, 0.1f, 2f, 1f);
        // At zero angle of attack the curves give CL 0.5 and CD 0.1, so 61.25 N up and 12.25 N
        // back: +1.225 m/s on y and -0.245 m/s on z after one frame.
        Engine.Frame();
        // 0.5 * 1.225 * 10^2 * 2 m^2 = 122.5 N per unit coefficient, for one 0.02 s step.
        Near(new Vector3(0f, 61.25f * 0.02f, 10f - 12.25f * 0.02f), body.velocity);
    }

    [Fact]
    public void AeroForceAndAirDensity()
    {
        // 612.5 is the product 0.5 × 1 × 10 × 1.225 × 100 of the arguments.
        Assert.Equal(612.5f, Aerodynamics.CalculateAeroForce(1f, 10f, 1.225f, 100f), 3);
        // 1.225 kg/m³ at sea level and 0.736 at 5000 m match the standard-atmosphere densities.
        Assert.Equal(1.225f, AtmoshphereData.GetDensity(0f), 4);
        Assert.Equal(0.736f, AtmoshphereData.GetDensity(5000f), 3);
    }

    [Fact]
    public void GaugesFollowAltitudeHeadingAndClimb()
    {
        // Build supplies the needles found by name below; the body is a separate rig climbing at 9
        // m/s.
        FlightScene.Build();
        Rigidbody body = Body(new Vector3(0f, 9f, 0f));
        // 25000 m up and yawed 90 degrees, so the heading is 90.
        body.transform.SetPositionAndRotation(new Vector3(0f, 25000f, 0f), Quaternion.Euler(0f, 90f, 0f));
        UpdateGauges gauges = GameObject.Find("Gauges").GetComponent<UpdateGauges>();
        // init hands the body over before updateGauges reads it; the needles are set by this one
        // call, with no frame run.
        gauges.init(body);
        gauges.updateGauges();

        // One turn each 1000 * 10^mag, counter-clockwise; the compass turns against the heading.
        Assert.Equal(270f, Needle("AltNeedle Mag2"), 2);
        // Mag2: 25000 / 100000 is a quarter turn, so 360 - 90 = 270. Mag3: 25000 / 1000000 = 0.025
        // turn = 9 degrees, so 351. Mag4: 0.0025 turn = 0.9 degrees, so 359.1.
        Assert.Equal(351f, Needle("AltNeedle Mag3"), 2);
        Assert.Equal(359.1f, Needle("AltNeedle Mag4"), 2);
        // Heading 90, turned against, reads 360 - 90 = 270.
        Assert.Equal(270f, Needle("Compass Needle"), 2);
        // The 9 m/s climb shows as 21.2 degrees counter-clockwise.
        Assert.Equal(360f - 21.2f, Needle("VertSpeed Needle"), 2);
    }

    /// <summary>
    /// localEulerAngles.z lies in 0..360, so a counter-clockwise turn of a degrees reads as 360 -
    /// a.
    /// </summary>
    static float Needle(string name) => GameObject.Find(name).transform.localEulerAngles.z;

    [Fact]
    public void EngineStartsOnPDrivesThePropellerAndStopsOnPAgain()
    {
        Rigidbody body = Body(Vector3.zero);
        PropellerElement propeller = On<PropellerElement>(body).Set("maxThrust", 1000f).Set("Ct", FlightScene.Curve(0f, 1f))
            .Set("maxVel", 100f).Set("mesh", FlightScene.Child(body.gameObject, "Mesh", Vector3.zero).transform);
        ParticleSystem exhaust = On<ParticleSystem>(body);
        AudioClip start = new AudioClip(0.5f), idle = new AudioClip(1f), low = new AudioClip(1f), mid = new AudioClip(1f);
        EngineElement engine = On<EngineElement>(body).Set("maxRPM", 3000f).Set("idleRPM", 1500f)
            .Set("startSound", start).Set("idleSound", idle).Set("lowSound", low).Set("midSound", mid)
            .Set("stopSound", new AudioClip(0.5f)).Set("propeller", propeller).Set("exhaustFX", new[] { exhaust });
        // With no key pressed the engine stays off, so the propeller gives no thrust and the body
        // stays at rest.
        Hold(0.1f);
        Assert.Equal(Vector3.zero, body.velocity);

        // One frame of P starts the engine: the first audio source plays the 0.5 s start clip and
        // the exhaust begins.
        Hold(0.02f, KeyCode.P);
        AudioSource[] sources = engine.GetComponentsInChildren<AudioSource>();
        Assert.Same(start, sources[0].clip);
        Assert.True(exhaust.isPlaying);
        Hold(0.1f);
        // A second press 0.12 s into the start clip does not stop the engine: half a second later
        // the idle clip loops and thrust has moved the body.
        Hold(0.02f, KeyCode.P);
        Hold(0.5f);
        Assert.Same(idle, sources[0].clip);
        Assert.True(sources[0].loop && sources[0].isPlaying);
        Assert.True(body.velocity.z > 0f);

        // Half throttle: the low and mid clips cross-fade and the exhaust thickens.
        Hold(1f, KeyCode.Z);
        // At half throttle the two sources carry different layers: low on the first, mid on the
        // second.
        Assert.Same(low, sources[0].clip);
        Assert.Same(mid, sources[1].clip);
        Assert.Equal(17.5f, exhaust.emission.rateOverTimeMultiplier, 2);

        // P while running stops the engine; the 0.6 s that follows outlasts the 0.5 s stop clip,
        // after which the exhaust is off.
        Hold(0.02f, KeyCode.P);
        Hold(0.6f);
        Assert.False(exhaust.isPlaying);
        float speed = body.velocity.z;
        // With no thrust, gravity or drag on the bare body, its speed then holds exactly.
        Hold(0.2f);
        Assert.Equal(speed, body.velocity.z);

        // Stopped at idle and started again, the low layer plays once more.
        for (int i = 0; i < 3; i++)
        {
            // Each press is followed by 0.6 s, longer than the 0.5 s start and stop clips, so
            // every start and stop completes before the next press.
            Hold(0.02f, KeyCode.P);
            Hold(0.6f);
        }
        Assert.Same(low, sources[1].clip);
        Assert.True(sources[1].isPlaying);
    }

    [Fact]
    public void PropellerThrustGrowsWithRpmSquaredAlongItsForward()
    {
        Rigidbody body = Body(Vector3.zero);
        PropellerElement propeller = On<PropellerElement>(body).Set("maxThrust", 900f).Set("Ct", FlightScene.Curve(0f, 1f))
            .Set("maxVel", 100f).Set("mesh", FlightScene.Child(body.gameObject, "Mesh", Vector3.zero).transform);
        // Yaw 90 points the propeller's forward along +x, so thrust must appear on x alone.
        propeller.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
        // A first frame with no ApplyThrust call leaves the body at rest.
        Engine.Frame();

        // 1500 rpm gives 225 N and 3000 rpm gives 900 N, the full maxThrust: doubling the rpm
        // quadruples the thrust.
        propeller.ApplyThrust(1500f);
        Engine.Frame();
        Near(new Vector3(225f * 0.02f, 0f, 0f), body.velocity);
        propeller.ApplyThrust(3000f);
        Engine.Frame();
        // The 225 N did not act again in the second frame: each ApplyThrust call pushes for its
        // own frame only, so the velocity is (225 + 900) × 0.02.
        Near(new Vector3((225f + 900f) * 0.02f, 0f, 0f), body.velocity);
    }

    [Fact]
    public void DebugPropellerThrottleRisesOnZAndFallsOnC()
    {
        Rigidbody body = Body(Vector3.zero);
        Transform mesh = FlightScene.Child(body.gameObject, "Mesh", Vector3.zero).transform;
        // With maxThrust 100, half a second of Z leaves 50 N of thrust along +z.
        On<DebugPropeller>(body).Set("maxThrust", 100f).Set("mesh", mesh);

        Hold(0.5f, KeyCode.Z);
        float speed = body.velocity.z;
        Hold(0.02f);
        // One frame without keys still adds 50 × 0.02 = 1 m/s, so the throttle holds after Z is
        // released, and the mesh has turned.
        Assert.Equal(50f * 0.02f, body.velocity.z - speed, 3);
        Assert.NotEqual(Quaternion.identity, mesh.localRotation);

        // Half a second of C brings the thrust to zero, so the next frame adds nothing.
        Hold(0.5f, KeyCode.C);
        speed = body.velocity.z;
        Hold(0.02f);
        Assert.Equal(speed, body.velocity.z);
    }

    [Fact]
    public void LandingGearDragsSteersBrakesAndSkids()
    {
        Rigidbody body = Body(new Vector3(0f, 0f, 10f));
        WheelCollider wheel = On<WheelCollider>(body);
        DebugLandingGear gear = wheel.gameObject.AddComponent<DebugLandingGear>();
        gear.skidEffect = On<ParticleSystem>(wheel);
        gear.hasBrake = true;

        // One frame of drag, 0.5 × 0.5 × 1.225 × 10² = 30.625 N on mass 1 over 0.02 s, takes
        // 0.6125 off the 10 m/s.
        Hold(0.02f);
        Assert.Equal(10f - 0.5f * 0.5f * 1.225f * 100f * 0.02f, body.velocity.z, 4);
        // Half a second of Q steers to -7.5 degrees; a full second of E swings over to +7.5.
        Hold(0.5f, KeyCode.Q);
        Assert.Equal(-7.5f, wheel.steerAngle, 3);
        Hold(1f, KeyCode.E);
        Assert.Equal(7.5f, wheel.steerAngle, 3);

        // B toggles the brake on each press: held 0.1 s it sets 10000 torque, and the next press,
        // after a frame released, clears it.
        Hold(0.1f, KeyCode.B);
        Assert.Equal(10000f, wheel.brakeTorque);
        Hold(0.02f);
        Hold(0.02f, KeyCode.B);
        Assert.Equal(0f, wheel.brakeTorque);
        // Without hasBrake, a press leaves brakeOn false.
        gear.hasBrake = false;
        Hold(0.02f);
        Hold(0.02f, KeyCode.B);
        Assert.False(gear.brakeOn);

        // A forward slip of 1 at the contact starts the skid effect; a default contact, with zero
        // slip, stops it.
        wheel.contact = new WheelHit { forwardSlip = 1f };
        Hold(0.02f);
        Assert.True(gear.skidEffect.isPlaying);
        wheel.contact = new WheelHit();
        Hold(0.02f);
        Assert.False(gear.skidEffect.isPlaying);
    }

    [Fact]
    public void CannonFiresAtTheCyclicRateUntilItsRoundsRunOut()
    {
        Rigidbody body = Body(new Vector3(0f, 0f, 50f));
        GameObject shell = Engine.Prefab(new GameObject("Shell"));
        Rigidbody shellBody = shell.AddComponent<Rigidbody>();
        shellBody.useGravity = false;
        shellBody.mass = 2f;
        // 600 rounds per minute is one every 0.1 s; capacity 5 caps the total.
        Cannon cannon = body.gameObject.AddComponent<Cannon>().Set("projectile", shell).Set("muzzleVelocity", 800f)
            .Set("rateOfFire", 600f).Set("muzzleEffect", On<ParticleSystem>(body)).Set("firingSound", new AudioClip(0.1f))
            .Set("recoil", 100f).Set("capacity", 5);

        Input.buttons.Add("Fire2");
        // Over 0.3 s at one shot per 0.1 s, 3 shells leave.
        Engine.Run(0.3f);
        Rigidbody[] shells = Shells();
        Assert.Equal(3, shells.Length);
        // Shell velocity is the body's 50 m/s plus the 800 m/s muzzle velocity, along +z.
        Near(new Vector3(0f, 0f, 850f), shells[0].velocity);
        Assert.True(cannon.GetComponent<AudioSource>().isPlaying);
        // Recoil pushes the body back below its starting 50 m/s.
        Assert.True(body.velocity.z < 50f);
        // Another second would allow 10 more shots, but capacity holds the count at 5.
        Engine.Run(1f);
        Assert.Equal(5, Shells().Length);
    }

    /// <summary>
    /// Fired shells are clones of the prefab named Shell, which tells them apart from the firing
    /// body.
    /// </summary>
    static Rigidbody[] Shells() => Object.FindObjectsOfType<Rigidbody>().Where(b => b.gameObject.name == "Shell(Clone)").ToArray();

    [Fact]
    public void FooBallIsPushedByItsOwnersAxesOnly() => OwnersAxesPushTheBall<foo>();

    [Fact]
    public void NewBehaviourScriptBallIsPushedByItsOwnersAxesOnly() => OwnersAxesPushTheBall<NewBehaviourScript>();

    /// <summary>
    /// Both scripts ride the same ball prefab on a plain NetworkManager: StartHost spawns the
    /// host's ball, which alone has authority, and StartClient spawns a second ball.
    /// </summary>
    static void OwnersAxesPushTheBall<T>() where T : NetworkBehaviour
    {
        GameObject ball = Engine.Prefab(new GameObject("Ball"));
        ball.AddComponent<Rigidbody>().useGravity = false;
        ball.AddComponent<T>();
        NetworkManager manager = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        manager.playerPrefab = ball;
        manager.StartHost();
        manager.StartClient();

        // Horizontal +1 and Vertical -1 should push along +x and -z; 0.04 s is two frames.
        Input.axes["Horizontal"] = 1f;
        Input.axes["Vertical"] = -1f;
        Engine.Run(0.04f);
        Rigidbody[] balls = Object.FindObjectsOfType<Rigidbody>();
        // The host's ball moves; the other client's ball stays still.
        Assert.True(balls[0].velocity.x > 0f && balls[0].velocity.z < 0f);
        Assert.Equal(Vector3.zero, balls[1].velocity);
    }

    [Fact]
    public void CentreOfGravityMarkerIsAGreenWireSphereAtTheCentreOfMass()
    {
        Rigidbody body = Body(Vector3.zero);
        body.transform.position = new Vector3(1f, 2f, 3f);
        // The marker is expected at the body's own position, (1, 2, 3).
        body.gameObject.AddComponent<cgUtility>();
        Engine.DrawGizmos();
        Near(new Vector3(1f, 2f, 3f), Drawn("wire sphere", Color.green).Single().from);
    }
}
