/*
 * Tests of the camera, flying and scene helpers: each puts one behaviour on a fresh object, then
 * sets mouse axes, held keys, the 3D mouse device or collision messages. It runs frames and checks
 * the resulting transforms, stored locks or active scene. Angles are compared either as signed
 * values through Mathf.DeltaAngle or as 0..360 eulerAngles. Static 3D mouse sensitivities changed
 * mid-test are set back to 1 before the test goes on.
 */
using SpaceNavigatorDriver;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneTests : EngineTest
{
    [Fact]
    public void MouseTurnsTheCameraWithinRangeWithYInverted()
    {
        CameraController camera = new GameObject("Camera").AddComponent<CameraController>()
            .Set("sensitivity", 100f).Set("range", new Vector2(30f, 20f)).Set("invertControls", true);
        Input.axes["Mouse X"] = -1f;
        Input.axes["Mouse Y"] = -1f;

        Engine.Run(0.1f);
        // 0.1 s at -1 × 100 gives a yaw of -10; with invertControls the pitch goes the other way,
        // to +10. DeltaAngle turns 350 into -10.
        Assert.Equal(-10f, Mathf.DeltaAngle(0f, camera.transform.localEulerAngles.y), 2);
        Assert.Equal(10f, Mathf.DeltaAngle(0f, camera.transform.localEulerAngles.x), 2);
        Engine.Run(1f);
        // Another second would reach -110 and +110, but the range stops them at -30 and +20.
        Assert.Equal(-30f, Mathf.DeltaAngle(0f, camera.transform.localEulerAngles.y), 2);
        Assert.Equal(20f, Mathf.DeltaAngle(0f, camera.transform.localEulerAngles.x), 2);
    }

    [Fact]
    public void FollowCameraClosesOnItsPlaceBehindAndAboveTheTarget()
    {
        Transform target = new GameObject("Target").transform;
        SmoothFollow2 follow = new GameObject("Camera").AddComponent<SmoothFollow2>();
        follow.target = target;
        follow.transform.position = new Vector3(10f, 0f, -20f);

        // One frame covers damping * deltaTime = a tenth of the way to (0, 3, -3).
        Engine.Frame();
        // (10, 0, -20) + 0.1 × ((0, 3, -3) - (10, 0, -20)) = (9, 0.3, -18.3).
        Near(new Vector3(9f, 0.3f, -18.3f), follow.transform.position);
        Engine.Run(3f);
        Near(new Vector3(0f, 3f, -3f), follow.transform.position, 0.01f);
        // After 3 s the camera has reached its place and faces the target.
        Near((target.position - follow.transform.position).normalized, follow.transform.forward, 0.01f);
    }

    [Fact]
    public void KeyboardMovesAlongTheNoseAndArrowsTurnTheBody()
    {
        Rigidbody body = Body(Vector3.zero);
        // Yaw 90 points the nose along +x.
        body.rotation = Quaternion.Euler(0f, 90f, 0f);
        body.gameObject.AddComponent<FlyStubInput>();

        Hold(1f, KeyCode.W);
        // W held for 1 s moves 50 m along the nose, so the speed is 50 m/s.
        Near(new Vector3(50f, 0f, 0f), body.transform.position, 0.01f);
        Hold(0.2f, KeyCode.UpArrow);
        // 0.2 s of the up arrow pitches 10 degrees and keeps the yaw at 90.
        Near(new Vector3(10f, 90f, 0f), body.rotation.eulerAngles, 0.01f);
    }

    [Fact]
    public void ThreeDMouseMovesAndTurnsWithAndWithoutHorizonLock()
    {
        SpaceNavigatorWindows device = SpaceNavigatorWindows.SubInstance;
        device.translation = new Vector3(0f, 0f, 1f);
        device.rotation = new Vector3(10f, 20f, 5f);
        FlyAround fly = new GameObject("Fly").AddComponent<FlyAround>();

        // The horizon lock turns by yaw and pitch alone, so no roll builds up.
        Engine.Frame();
        // One unit of forward translation moves 1 along z; the yaw of 20 and pitch of 10 apply,
        // but the roll of 5 does not.
        Near(new Vector3(0f, 0f, 1f), fly.transform.position);
        Near(new Vector3(10f, 20f, 0f), fly.transform.rotation.eulerAngles);

        fly.HorizonLock = false;
        fly.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
        // The sensitivities scale the reading: translation 1 × 2 = 2, and rotation (10, 20, 5) ×
        // 0.5 = (5, 10, 2.5), roll included now that the lock is off.
        SpaceNavigator.SetTranslationSensitivity(2f);
        SpaceNavigator.SetRotationSensitivity(0.5f);
        Engine.Frame();
        // Set back to 1 so that the check below reads the device unscaled.
        SpaceNavigator.SetTranslationSensitivity(1f);
        SpaceNavigator.SetRotationSensitivity(1f);
        Near(new Vector3(0f, 0f, 2f), fly.transform.position);
        Near(new Vector3(5f, 10f, 2.5f), fly.transform.rotation.eulerAngles);

        // A pitch of the device, seen from a frame turned 90 degrees right, turns about -z.
        device.rotation = new Vector3(10f, 0f, 0f);
        fly.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Near(Quaternion.AngleAxis(10f, new Vector3(0f, 0f, -1f)) * Vector3.up, SpaceNavigator.RotationInLocalCoordSys(fly.transform) * Vector3.up);
    }

    [Fact]
    public void LocksWrittenAreReadBackAndMissingKeysReadUnlocked()
    {
        new Locks("Translation") { X = true, Z = true }.Write();
        Locks read = new Locks("Translation") { Y = true };
        // Read overwrites every field from what Write stored under the same name, so the Y set
        // beforehand becomes false.
        read.Read();
        Assert.Equal((true, false, true, false), (read.X, read.Y, read.Z, read.All));

        Locks missing = new Locks("Rotation") { X = true, All = true };
        // No Rotation entry was written, so Read resets X and All to unlocked.
        missing.Read();
        Assert.False(missing.X || missing.All);
    }

    [Fact]
    public void TorusHitMovesItsControllerAndCameraAndFloorSendsItBack()
    {
        Rigidbody controller = Body(Vector3.zero);
        controller.gameObject.tag = "Torus controller";
        Camera camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 2f, -5f);
        Rigidbody torus = Body(Vector3.zero);
        torus.transform.position = new Vector3(0f, 0f, 10f);
        AudioSource sound = torus.gameObject.AddComponent<AudioSource>();
        sound.clip = new AudioClip(1f);
        Collider ring = On<Collider>(torus);
        torus.gameObject.AddComponent<Torus>();
        // A frame runs before any hit; the floor later returns the torus to this starting place,
        // (0, 0, 10).
        Engine.Frame();

        Collider hit = new GameObject("Target").AddComponent<Collider>();
        hit.transform.position = new Vector3(5f, 0f, 20f);
        // The torus jumps to the target's position and the controller with it; the camera keeps
        // its (0, 2, -5) offset from the controller: (5, 0, 20) + (0, 2, -5) = (5, 2, 15).
        torus.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = hit });
        Near(new Vector3(5f, 0f, 20f), torus.transform.position);
        Near(new Vector3(5f, 0f, 20f), controller.transform.position);
        Near(new Vector3(5f, 2f, 15f), camera.transform.position);
        // The hit plays the torus's sound, and the torus stays a solid, non-kinematic body.
        Assert.True(sound.isPlaying);
        Assert.False(ring.isTrigger || torus.isKinematic);

        Collider floor = new GameObject("Floor") { tag = "Floor" }.AddComponent<Collider>();
        // The floor sends the torus and the controller to the torus's start, (0, 0, 10), and the
        // camera again keeps its offset, giving (0, 2, 5).
        torus.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = floor });
        Near(new Vector3(0f, 0f, 10f), torus.transform.position);
        Near(new Vector3(0f, 0f, 10f), controller.transform.position);
        Near(new Vector3(0f, 2f, 5f), camera.transform.position);
    }

    [Fact]
    public void SceneLoaderLoadsByNameIdOffsetNextAndPrevious()
    {
        SceneManager.scenesInBuild = new[] { "Menu", "Flight", "Rings" };
        // Scene 1 is active when the loader wakes in the next frame.
        SceneManager.LoadScene(1);
        SceneLoader loader = new GameObject("Loader").AddComponent<SceneLoader>();
        Engine.Frame();

        // Offsets, next and previous count from the scene active at Awake.
        loader.LoadById(0);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Scene 0 is active, yet offset 1 gives 2: one past scene 1, the scene active at Awake.
        loader.LoadByIdOffset(1);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        loader.LoadByName("Menu");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Next gives 2, and previous then gives 1.
        loader.LoadNextScene();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        loader.LoadPrevScene();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }
}
