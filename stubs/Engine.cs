// Stand-in for the Unity engine's object model and player loop (UnityEngine): game objects,
// components, transforms, Instantiate, and the frame loop that a host calls in place of Unity.
// There is no renderer: Debug.DrawRay and Gizmos only record what they draw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Object, this one does not override ==, so a destroyed object never compares
    /// equal to null.
    /// </summary>
    public class Object
    {
        /// <summary>
        /// Clones the whole hierarchy with every component's fields; references into the original's
        /// hierarchy are pointed at the clone's parts, and every array is copied.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            // Unity copies only serialized fields into a clone; this copies every instance field
            // of each class below MonoBehaviour or Component, private and non-serialized ones
            // included.
            var map = new Dictionary<Object, Object>();
            GameObject clone = Clone(original.transform, null, map).gameObject;
            clone.name += "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component component && !(component is Transform))
                {
                    for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                    {
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(component), map));
                        }
                    }
                }
            }
            clone.transform.parent = parent;
            clone.transform.SetPositionAndRotation(position, rotation);
            return clone;
        }

        static Transform Clone(Transform original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(original.gameObject.name) { tag = original.gameObject.tag };
            clone.transform.parent = parent;
            clone.transform.localPosition = original.localPosition;
            clone.transform.localRotation = original.localRotation;
            map[original.gameObject] = clone;
            map[original] = clone.transform;
            foreach (Component component in original.gameObject.components.Skip(1))
            {
                map[component] = clone.Add(component.GetType());
            }
            foreach (Transform child in original.children)
            {
                Clone(child, clone.transform, map);
            }
            return clone.transform;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object original && map.TryGetValue(original, out Object clone))
            {
                return clone;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }

        public static T[] FindObjectsOfType<T>() => Engine.Live<T>().ToArray();

        /// <summary>
        /// Only a GameObject is acted on, and at once; Unity also destroys a component passed in
        /// and waits until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform t in gameObject.transform.Walk())
                {
                    t.gameObject.destroyed = true;
                }
                gameObject.transform.parent = null;
                GameObject.all.RemoveAll(g => g.destroyed);
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab, destroyed;

        public string name;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = (Transform)Add(typeof(Transform));
            all.Add(this);
        }

        /// <summary>In the scene: not destroyed, and not part of a prefab.</summary>
        internal bool live => !destroyed && !transform.root.gameObject.prefab;

        internal Component Add(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Unity's Find also takes a path with '/' separators; this one matches a name only.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.live && g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.live && g.tag == tag);

        /// <summary>
        /// A behaviour without the method is silently skipped, whereas Unity's SendMessage by
        /// default logs an error when no receiver is found.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => transform.Walk().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public enum Space { World, Self }

    /// <summary>Position and rotation only: there is no scale.</summary>
    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
                SetPositionAndRotation(p, r);
            }
        }

        public Transform root => parent == null ? this : parent.root;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        internal IEnumerable<Transform> Walk() => children.ToList().SelectMany(c => c.Walk()).Prepend(this);

        /// <summary>
        /// Unity's Transform.Find also takes a slash-separated path; this one looks only at direct
        /// children, by exact name.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Rotate(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Rotate(Quaternion.AngleAxis(angle, axis), relativeTo);

        void Rotate(Quaternion turn, Space relativeTo)
        {
            rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void SetPositionAndRotation(Vector3 p, Quaternion r)
        {
            position = p;
            rotation = r;
        }

        public void LookAt(Transform target, Vector3 worldUp) => rotation = Quaternion.LookRotation(target.position - position, worldUp);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        /// <summary>Runs the routine to its first yield now, then one step a frame after Update.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Whatever the routine yields is ignored, so every yield, a WaitForSeconds included,
            // waits exactly one frame; Unity honours yield instructions and returns a Coroutine
            // handle.
            if (routine.MoveNext())
            {
                Engine.routines.Add((this, routine));
            }
        }
    }

    /// <summary>
    /// The engine's part, for a host: each Frame wakes new behaviours (Awake, then Start), runs
    /// FixedUpdate and the physics step at the fixed step, then Update, coroutines and LateUpdate.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static float fixedTime;

        public static void Frame(float deltaTime = 0.02f)
        {
            Gizmos.drawn.Clear();
            Time.time += deltaTime;
            Wake();
            Time.deltaTime = Time.fixedDeltaTime;
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
            {
                fixedTime += Time.fixedDeltaTime;
                Send("FixedUpdate");
                Live<Rigidbody>().ForEach(body => body.Step(Time.fixedDeltaTime));
            }
            Time.deltaTime = deltaTime;
            Wake();
            var waiting = routines.ToList();
            Send("Update");
            foreach (var r in waiting)
            {
                if (!r.owner.gameObject.live || !r.routine.MoveNext())
                {
                    routines.Remove(r);
                }
            }
            Send("LateUpdate");
            Input.last = new HashSet<KeyCode>(Input.keys);
        }

        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += Time.fixedDeltaTime)
            {
                Frame(Time.fixedDeltaTime);
            }
        }

        /// <summary>The editor's view: every behaviour's OnDrawGizmos, into Gizmos.drawn.</summary>
        public static void DrawGizmos()
        {
            Gizmos.drawn.Clear();
            Wake();
            Send("OnDrawGizmos");
        }

        /// <summary>Keeps a hierarchy out of the scene, as a prefab asset for Instantiate.</summary>
        public static GameObject Prefab(GameObject root)
        {
            root.prefab = true;
            return root;
        }

        /// <summary>Sets a serialized field, private or public, as a scene's data would.</summary>
        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                {
                    info.SetValue(target, value is IConvertible && info.FieldType.IsPrimitive ? Convert.ChangeType(value, info.FieldType) : value);
                    return target;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Empties the scene and the input, and sets the clock back, as a new play session.</summary>
        public static void Reset()
        {
            GameObject.all.Clear();
            routines.Clear();
            Input.keys.Clear();
            Input.last.Clear();
            Input.axes.Clear();
            Input.buttons.Clear();
            Time.time = fixedTime = 0f;
            SceneManager.active = 0;
        }

        internal static List<T> Live<T>() => GameObject.all.Where(g => g.live).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>
        /// Awake waits for the next Wake call, whereas Unity runs it inside Instantiate and
        /// AddComponent for an active object.
        /// </summary>
        static void Wake()
        {
            List<MonoBehaviour> pending = Live<MonoBehaviour>().FindAll(b => !b.started);
            foreach (MonoBehaviour behaviour in pending.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in pending)
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
            {
                if (behaviour.started && behaviour.gameObject.live)
                {
                    Call(behaviour, message);
                }
            }
        }

        /// <summary>Calls a message by name, private or public; as in Unity, an exception is logged.</summary>
        internal static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Array.ConvertAll(args, a => a.GetType()), null);
            try
            {
                method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Only these keys exist here; Unity's KeyCode has many more, with other numeric values.
    /// </summary>
    public enum KeyCode { A, B, C, D, E, F, P, Q, S, V, W, X, Z, UpArrow, DownArrow, LeftArrow, RightArrow }

    /// <summary>The host sets the keys held, the axes and the buttons before each frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttons = new HashSet<string>();
        internal static HashSet<KeyCode> last = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !last.Contains(key);
        /// <summary>
        /// An axis or button that was never set gives 0 or false here; Unity throws an
        /// ArgumentException for one not set up in its input manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) => Gizmos.drawn.Add(new Gizmos.Shape("ray", start, start + dir, 0f, color));
    }

    public static class Gizmos
    {
        public record struct Shape(string kind, Vector3 from, Vector3 to, float radius, Color color);

        /// <summary>What was drawn this frame (or by Engine.DrawGizmos), for the host to read.</summary>
        public static readonly List<Shape> drawn = new List<Shape>();

        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) => drawn.Add(new Shape("line", from, to, 0f, color));
        public static void DrawWireSphere(Vector3 center, float radius) => drawn.Add(new Shape("wire sphere", center, center, radius, color));
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
