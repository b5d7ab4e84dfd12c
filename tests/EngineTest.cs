using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's state is static, as Unity's is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene; these build plain rigs and hold keys.</summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        Engine.Reset();
    }

    protected static Rigidbody Body(Vector3 velocity)
    {
        Rigidbody body = new GameObject("Body").AddComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = velocity;
        return body;
    }

    protected static T On<T>(Component parent, Vector3 position = default) where T : Component
    {
        return FlightScene.Child(parent.gameObject, typeof(T).Name, position).AddComponent<T>();
    }

    /// <summary>Holds exactly these keys for the given game time.</summary>
    protected static void Hold(float seconds, params KeyCode[] keys)
    {
        Input.keys.Clear();
        Input.keys.UnionWith(keys);
        Engine.Run(seconds);
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
    }

    protected static Gizmos.Shape[] Drawn(string kind, Color color)
    {
        return Gizmos.drawn.Where(s => s.kind == kind && s.color.Equals(color)).ToArray();
    }
}
