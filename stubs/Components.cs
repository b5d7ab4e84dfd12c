// Stand-in for Unity's built-in components and services (UnityEngine, UnityEngine.UI,
// UnityEngine.SceneManagement): plain physics with no collisions, silent audio, particle systems
// that only keep their state, in-memory PlayerPrefs and a scene list without scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, VelocityChange }

    /// <summary>
    /// The physics step integrates velocity and position from the forces and gravity, and rotation
    /// from the torque divided by the mass: no collisions, no inertia tensor.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        Vector3 angularVelocity, force, torque;

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public Vector3 worldCenterOfMass => transform.position;

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse)
            {
                velocity += f / mass;
            }
            else if (mode == ForceMode.VelocityChange)
            {
                velocity += f;
            }
            else
            {
                force += f;
            }
        }

        public void AddForceAtPosition(Vector3 f, Vector3 position)
        {
            force += f;
            torque += Vector3.Cross(position - worldCenterOfMass, f);
        }

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => rotation = rot;

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += (force / mass + (useGravity ? new Vector3(0f, -9.81f, 0f) : Vector3.zero)) * dt;
                angularVelocity += torque / mass * dt;
                transform.position += velocity * dt;
                rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * rotation;
            }
            force = torque = Vector3.zero;
        }
    }

    /// <summary>A silent placeholder with a length in seconds.</summary>
    public class AudioClip
    {
        public float length;

        public AudioClip(float length) { this.length = length; }
    }

    public class AudioSource : Component
    {
        float _volume = 1f;
        bool playing;
        float endTime;

        public AudioClip clip;
        public bool loop;
        public float spatialBlend, minDistance, maxDistance;

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp(value, 0f, 1f); }
        }

        /// <summary>True until Stop, or, when not looping, until the clip's length has passed.</summary>
        public bool isPlaying => playing && (loop || Time.time < endTime);

        public void Play()
        {
            playing = true;
            endTime = Time.time + (clip == null ? 0f : clip.length);
        }

        public void Stop() => playing = false;
    }

    public class ParticleSystem : Component
    {
        float rate = 10f;

        public bool isPlaying { get; private set; }
        public EmissionModule emission => new EmissionModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        /// <summary>A view of the system: what is set on it writes through to the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public float rateOverTimeMultiplier
            {
                get { return system.rate; }
                set { system.rate = value; }
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>Handed in by the host: there is no collision detection.</summary>
    public class Collision
    {
        public Collider collider;
    }

    public struct WheelHit
    {
        public float forwardSlip, sidewaysSlip;
    }

    public class WheelCollider : Collider
    {
        public float steerAngle, brakeTorque, motorTorque;

        /// <summary>The ground contact, which the host sets; null while the wheel is in the air.</summary>
        public WheelHit? contact;

        public bool isGrounded => contact.HasValue;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = contact.GetValueOrDefault();
            return contact.HasValue;
        }
    }

    public class Camera : Component
    {
        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between keys; holds the end values past them.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out int value) ? value : defaultValue;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The scenes in build order, as Unity's build settings name them; the host sets them.</summary>
        public static string[] scenesInBuild = new string[0];
        internal static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        public static void LoadScene(string sceneName) => LoadScene(Array.IndexOf(scenesInBuild, sceneName));

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenesInBuild.Length)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
                return;
            }
            active = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
