/*
 * Assembles in code the objects the flight scene needs and hands them to the network manager.
 * Build lays out three spawn points and creates the gauge needles and the debug display as live
 * scene objects. It then builds the aircraft and stores it as the manager's playerPrefab. Aircraft
 * marks its root as a prefab, so everything parented under it stays out of the scene. Each
 * component's serialized fields are filled by exact field name through Set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the flight scene and its prefabs hold: the network manager with its spawn
/// points, the cockpit gauges, the debug display and the aircraft prefab. Plain, light-aircraft-like
/// values; silent clips and bare particle systems stand in for the art.
/// </summary>
public static class FlightScene
{
    public static NetworkManagerFlight Build()
    {
        var spawnPositions = new List<Transform>();
        // Three points 40 apart along x at height 1000: i = 1, 2, 3 gives x = 0, 40, 80.
        for (int i = 1; i <= 3; i++)
        {
            GameObject spawn = new GameObject("SpawnPosition" + i);
            spawn.transform.position = new Vector3(40f * (i - 1), 1000f, 0f);
            spawnPositions.Add(spawn.transform);
        }

        GameObject gauges = new GameObject("Gauges");
        gauges.AddComponent<UpdateGauges>();
        // One altimeter needle for each mag value 2, 3 and 4, each given its mag through Set;
        // Program finds these needles by these exact names, so renaming one breaks that lookup.
        for (int mag = 2; mag <= 4; mag++)
        {
            new GameObject("AltNeedle Mag" + mag).AddComponent<AltimeterNeedle>().Set("mag", mag);
        }
        new GameObject("Compass Needle").AddComponent<CompassNeedle>();
        new GameObject("VertSpeed Needle").AddComponent<VertSpeedNeedle>();
        // Program reads this Text by the name DebugDisplay.
        new GameObject("DebugDisplay").AddComponent<Text>();

        NetworkManagerFlight manager = new GameObject("NetworkManager").AddComponent<NetworkManagerFlight>();
        manager.spawnPositions = spawnPositions;
        // Aircraft's objects hang under a prefab root, so Find and FindObjectsOfType do not see
        // them until an instance of it is made.
        manager.playerPrefab = Aircraft();
        return manager;
    }

    static GameObject Aircraft()
    {
        // Marking the root as a prefab takes every object parented below it out of the scene too,
        // because liveness is read from the root.
        GameObject root = Engine.Prefab(new GameObject("Aircraft"));
        root.AddComponent<Rigidbody>().mass = 1000f;
        // This transform, just ahead of the Propeller object, is passed to the propeller as its
        // mesh.
        Transform proppeler = Child(root, "proppeler", new Vector3(0f, 0f, 2.6f)).transform;

        // The same two curve objects go to every airfoil, so a change to one curve changes all of
        // them.
        AnimationCurve cl = Curve(0f, 0f, 15f, 1.2f, 20f, 0.8f, 90f, 0f, 180f, 0f);
        AnimationCurve cd = Curve(0f, 0.03f, 15f, 0.15f, 90f, 1.2f, 180f, 0.03f);
        // Turning 180 degrees about forward flips the right axis, so a mirrored element's span,
        // which runs along -right, points the opposite way from the port one.
        Quaternion mirrored = Quaternion.Euler(0f, 0f, 180f);
        AirfoilElement portWing = Wing(root, "PortWing", new Vector3(-0.6f, 0f, -0.3f), Quaternion.identity, cl, cd);
        AirfoilElement stbdWing = Wing(root, "StbdWing", new Vector3(0.6f, 0f, -0.3f), mirrored, cl, cd);
        AirfoilElement[] horizontalStab =
        {
            Surface(root, "PortStab", new Vector3(-0.2f, 0f, -5f), Quaternion.identity, 1.8f, 0.8f, cl, cd),
            Surface(root, "StbdStab", new Vector3(0.2f, 0f, -5f), mirrored, 1.8f, 0.8f, cl, cd),
        };
        // The -90 degree turn about forward swings the fin's span from sideways to vertical.
        AirfoilElement verticalStab = Surface(root, "Fin", new Vector3(0f, 0.3f, -5f), Quaternion.Euler(0f, 0f, -90f), 1.5f, 1f, cl, cd);

        // Each Set names a field exactly; a misspelt name throws MissingFieldException while the
        // scene is being built.
        PropellerElement prop = Child(root, "Propeller", new Vector3(0f, 0f, 2.5f)).AddComponent<PropellerElement>()
            .Set("radius", 0.9f).Set("maxThrust", 4000f).Set("Ct", Curve(0f, 1f, 1f, 0f)).Set("maxVel", 80f).Set("mesh", proppeler);
        // Every sound is its own silent clip, 2 s for the start and 1 s for the rest; the two
        // exhaust particle systems are children of the root, not of the engine.
        EngineElement engine = Child(root, "Engine", new Vector3(0f, 0f, 2f)).AddComponent<EngineElement>()
            .Set("maxTorque", 200f).Set("maxRPM", 2700f).Set("idleRPM", 700f).Set("maxAltitude", 5000f)
            .Set("torqueCurve", Curve(0f, 0.6f, 1f, 1f)).Set("powerLossCurve", Curve(0f, 1f, 5000f, 0.5f))
            .Set("startSound", new AudioClip(2f)).Set("idleSound", new AudioClip(1f)).Set("lowSound", new AudioClip(1f))
            .Set("midSound", new AudioClip(1f)).Set("highSound", new AudioClip(1f)).Set("stopSound", new AudioClip(1f))
            .Set("propeller", prop).Set("exhaustFX", new[]
            {
                Child(root, "ExhaustL", new Vector3(-0.4f, -0.3f, 1.8f)).AddComponent<ParticleSystem>(),
                Child(root, "ExhaustR", new Vector3(0.4f, -0.3f, 1.8f)).AddComponent<ParticleSystem>(),
            });

        // The wheel collider and its DebugLandingGear share one object, and the skid effect sits
        // 0.3 below it as a child.
        GameObject gear = Child(root, "NoseGear", new Vector3(0f, -1f, 1.5f));
        gear.AddComponent<WheelCollider>();
        DebugLandingGear landingGear = gear.AddComponent<DebugLandingGear>();
        landingGear.skidEffect = Child(gear, "Skid", new Vector3(0f, -0.3f, 0f)).AddComponent<ParticleSystem>();
        landingGear.hasBrake = true;

        // Shell and Casing come from Body, so they are separate prefab roots rather than parts of
        // the aircraft hierarchy.
        root.AddComponent<Cannon>()
            .Set("projectile", Body("Shell")).Set("casing", Body("Casing")).Set("muzzleVelocity", 800f).Set("rateOfFire", 600f)
            .Set("muzzleEffect", Child(root, "Muzzle", new Vector3(0.8f, -0.2f, 1.5f)).AddComponent<ParticleSystem>())
            .Set("firingSound", new AudioClip(0.1f)).Set("recoil", 2000f).Set("capacity", 200);

        // Each flap transform is a child of its wing at local (-1.5, 0, -1); Program reads the
        // port one through PortWing and then Flap.
        Aircraft aircraft = root.AddComponent<Aircraft>()
            .Set("portWing", portWing).Set("stbdWing", stbdWing).Set("verticalStab", verticalStab).Set("horizontalStab", horizontalStab)
            .Set("flapModel", new[] { Child(portWing.gameObject, "Flap", new Vector3(-1.5f, 0f, -1f)).transform, Child(stbdWing.gameObject, "Flap", new Vector3(-1.5f, 0f, -1f)).transform })
            .Set("engine", engine).Set("prop", prop)
            .Set("aileronRange", 15f).Set("elevatorRange", 15f).Set("RudderRange", 20f).Set("flapRange", 30f).Set("controlSensitivity", 30f);
        // maxThrust is set directly after the chain and is a separate field from the propeller's
        // maxThrust of 4000.
        aircraft.maxThrust = 3000f;
        return root;
    }

    /// <summary>A wing: the span runs along -right, ailerons outboard, flaps inboard.</summary>
    static AirfoilElement Wing(GameObject root, string name, Vector3 position, Quaternion rotation, AnimationCurve cl, AnimationCurve cd)
    {
        // Every wing gets the same planform; only the position, the rotation and the curves passed
        // in differ.
        return Child(root, name, position, rotation).AddComponent<AirfoilElement>()
            .Set("span", 5f).Set("rootChord", 1.6f).Set("tipChord", 1.2f).Set("numSections", 5)
            .Set("surfaceStart", 2.5f).Set("surfaceEnd", 5.5f).Set("flapStart", 0.5f).Set("flapEnd", 3.5f)
            .Set("rootCl", cl).Set("rootCd", cd).Set("controlScale", 1f);
    }

    /// <summary>A stabilizer whose control surface runs its whole span.</summary>
    static AirfoilElement Surface(GameObject root, string name, Vector3 position, Quaternion rotation, float span, float chord, AnimationCurve cl, AnimationCurve cd)
    {
        // The tip chord is three quarters of the root chord, so 0.8 gives 0.6; the surface range
        // reaches 0.5 past both ends, from -0.5 to 2.3 for a span of 1.8.
        return Child(root, name, position, rotation).AddComponent<AirfoilElement>()
            .Set("span", span).Set("rootChord", chord).Set("tipChord", chord * 0.75f).Set("numSections", 2)
            .Set("surfaceStart", -0.5f).Set("surfaceEnd", span + 0.5f).Set("rootCl", cl).Set("rootCd", cd).Set("controlScale", 1f);
    }

    static GameObject Body(string name)
    {
        GameObject body = Engine.Prefab(new GameObject(name));
        // The Rigidbody keeps its default mass.
        body.AddComponent<Rigidbody>();
        return body;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 position, Quaternion? rotation = null)
    {
        GameObject child = new GameObject(name);
        // The parent is set before the local pose. Setting a parent keeps the world pose, so the
        // local values written after it are taken relative to the parent.
        child.transform.parent = parent.transform;
        child.transform.localPosition = position;
        child.transform.localRotation = rotation ?? Quaternion.identity;
        return child;
    }

    /// <summary>Keys from pairs of time and value.</summary>
    public static AnimationCurve Curve(params float[] pairs)
    {
        // Integer division drops an unpaired last value: five numbers give two keys.
        var keys = new Keyframe[pairs.Length / 2];
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i] = new Keyframe(pairs[2 * i], pairs[2 * i + 1]);
        }
        return new AnimationCurve(keys);
    }
}
