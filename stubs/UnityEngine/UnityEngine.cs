// A plain stand-in for the Unity engine: only what the game's scripts call, plus the engine's duties
// they rely on (sending Start, Update and OnCollisionEnter, firing Invoke, moving bodies). No
// rendering, sound output, gravity or collision detection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class DisallowMultipleComponent : Attribute { }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
}

public struct Quaternion
{
    System.Numerics.Quaternion q;
    const float degrees = MathF.PI / 180;

    // Degrees; turns about Z, then X, then Y.
    public static Quaternion Euler(Vector3 e) => new Quaternion
    { q = System.Numerics.Quaternion.CreateFromYawPitchRoll(e.y * degrees, e.x * degrees, e.z * degrees) };
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
    public static Vector3 operator *(Quaternion a, Vector3 v)
    {
        var r = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), a.q);
        return new Vector3(r.X, r.Y, r.Z);
    }
}

public static class Mathf
{
    public const float PI = MathF.PI;
    public const float Epsilon = float.Epsilon;
    public static float Cos(float f) => MathF.Cos(f);
    public static float Abs(float f) => MathF.Abs(f);
    public static float Max(params float[] values) => values.Max();
    public static float Min(params float[] values) => values.Min();
}

// Set by the host each frame.
public static class Time { public static float time, deltaTime; }

public enum KeyCode { A, D, Space }

public static class Input
{
    // The keys the host holds down.
    public static HashSet<KeyCode> held = new HashSet<KeyCode>();
    public static bool GetKey(KeyCode key) => held.Contains(key);
}

public class GameObject
{
    public string tag = "Untagged";
    public Transform transform = new Transform();
    readonly List<Component> components = new List<Component>();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    // The engine calls a message on every component that has it, private or not.
    public void SendMessage(string method, params object[] args)
    {
        foreach (var component in components) Call(component, method, args);
    }

    internal static void Call(object target, string method, object[] args) => target.GetType()
        .GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal static readonly List<(MonoBehaviour target, string method, float due)> invoked =
        new List<(MonoBehaviour, string, float)>();

    public void Invoke(string methodName, float time) => invoked.Add((this, methodName, Time.time + time));
}

public class Transform
{
    public Vector3 position;
    public Quaternion localRotation = Quaternion.Euler(new Vector3());

    // Turns in the object's own space.
    public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool freezeRotation;

    // At unit mass: the force, turned by the body's rotation, adds to the velocity.
    public void AddRelativeForce(Vector3 force) => velocity = velocity + transform.localRotation * force;
}

public class AudioClip { public string name; }

public class AudioSource : Component
{
    // The clip playing and when it started; no sound is made, so a one-shot plays until stopped.
    public AudioClip playing;
    public float startedAt;
    public bool isPlaying => playing != null;
    public void PlayOneShot(AudioClip clip) { playing = clip; startedAt = Time.time; }
    public void Stop() => playing = null;
}

public class ParticleSystem
{
    public bool isPlaying;
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class Collision { public GameObject gameObject; }

public static class Engine
{
    // One frame, run by the host once it has set Time: bodies move by their velocity, every
    // object gets Update, then each Invoke'd method whose due time has come is called once.
    public static void Frame(IEnumerable<GameObject> objects)
    {
        foreach (var o in objects)
        {
            var body = o.GetComponent<Rigidbody>();
            if (body != null) o.transform.position = o.transform.position + body.velocity * Time.deltaTime;
        }
        foreach (var o in objects) o.SendMessage("Update");
        foreach (var call in MonoBehaviour.invoked.ToArray())
        {
            if (call.due <= Time.time && MonoBehaviour.invoked.Remove(call)) GameObject.Call(call.target, call.method, null);
        }
    }
}
