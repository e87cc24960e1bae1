// Stand-in for the Unity engine: what the scripts and the example call.
using System.Reflection;
using NV = System.Numerics.Vector3;
using NQ = System.Numerics.Quaternion;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 right => new(1, 0, 0);
    internal NV n => new(x, y, z);
    internal static Vector3 From(NV v) => new(v.X, v.Y, v.Z);
    public Vector3 normalized => From(NV.Normalize(n));
    public static float Distance(Vector3 a, Vector3 b) => NV.Distance(a.n, b.n);
    public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
    public static Vector3 operator -(Vector3 a) => From(-a.n);
    public static Vector3 operator *(Vector3 a, float d) => From(a.n * d);
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

public struct Quaternion
{
    NQ q;
    internal Quaternion(NQ q) => this.q = q;
    public static Quaternion identity => new(NQ.Identity);
    public static Quaternion AngleAxis(float angle, Vector3 axis) => new(NQ.CreateFromAxisAngle(axis.n, angle * MathF.PI / 180));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion r, Vector3 v) => Vector3.From(NV.Transform(v.n, r.q));
}

public class Object
{
    public string name;

    /// <summary>
    /// The copy keeps the original's name and gets shallow memberwise copies of its components but
    /// no children; Unity adds a (Clone) suffix and copies the whole hierarchy.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var g = new GameObject(original.name) { tag = original.tag };
        g.transform.position = position;
        g.transform.rotation = rotation;
        g.components.AddRange(original.components.Select(c => (Component)c.MemberwiseClone()));
        g.components.ForEach(c => c.gameObject = g);
        return g;
    }

    public static void Destroy(GameObject obj)
    {
        obj.destroyed = true;
        obj.transform.children.ForEach(c => Destroy(c.gameObject));
    }

    public static void DestroyObject(GameObject obj) => Destroy(obj);
    public static T[] FindObjectsOfType<T>() => GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new();
    internal readonly List<Component> components = new();
    internal bool destroyed;
    public string tag = "Untagged";
    public readonly Transform transform;
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        scene.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public GameObject AsPrefab()
    {
        scene.Remove(this);
        return this;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class =>
        GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    internal readonly List<Transform> children = new();
    /// <summary>
    /// Same as position here; in Unity localPosition is relative to the parent.
    /// </summary>
    public Vector3 localPosition { get => position; set => position = value; }
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 right => rotation * Vector3.right;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    /// <summary>
    /// Only records the child; moving or rotating the parent never moves it, unlike Unity.
    /// </summary>
    public void SetParent(Transform p) => p.children.Add(this);
    public void DetachChildren() => children.Clear();

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        var q = Quaternion.AngleAxis(angle, axis);
        position = point + q * (position - point);
        rotation = q * rotation;
    }

    public void LookAt(Vector3 worldPosition, Vector3 worldUp) =>
        rotation = new(NQ.CreateFromRotationMatrix(System.Numerics.Matrix4x4.CreateWorld(NV.Zero, (position - worldPosition).n, worldUp.n)));
}

public class MonoBehaviour : Component
{
    public static void print(object message) => Console.Error.WriteLine(message);
    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.invokes.Add((this, methodName, Time.time + time, repeatRate));
}

public static class Time
{
    public static float time, deltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
}

public enum KeyCode { A, D, Space }

public static class Input
{
    public static readonly HashSet<KeyCode> held = new();
    public static bool GetKey(KeyCode key) => held.Contains(key);
}

public class SerializeField : Attribute { }

public class Rigidbody : Component
{
    public float mass = 1;
    public Vector3 velocity;
    public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / mass);
}

public class Collider : Component
{
    public bool isTrigger;
    public Vector3 size;
}

public class BoxCollider : Collider { }

public record struct ContactPoint(Vector3 point);

public class Collision
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public ContactPoint[] contacts;
}

public class Camera : Component
{
    /// <summary>
    /// Any active camera counts here; Unity's Camera.main needs the MainCamera tag.
    /// </summary>
    public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();
}

public class Mesh
{
    public Vector3[] vertices;
}

public class MeshFilter : Component
{
    public Mesh mesh;
}

public class Sprite : Object { }

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class ParticleSystem : Component
{
    public readonly EmissionModule emission = new();

    public class EmissionModule
    {
        public float rateOverTime;
    }
}

public class AudioSource : Component
{
    public int plays;
    public void Play() => plays++;
}

public static class PlayerLoop
{
    internal static readonly List<(MonoBehaviour b, string method, float due, float repeat)> invokes = new();
    static readonly HashSet<MonoBehaviour> started = new();
    static HashSet<(Collider, Collider)> touching = new();

    public static void RunFrame()
    {
        // Each frame is exactly one fixed step, so FixedUpdate runs at most once per frame; in
        // Unity frame time varies and FixedUpdate may run zero or several times a frame.
        Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
        Time.time += Time.deltaTime;
        // Awake runs on a component's first frame here, not when it is added as in Unity.
        var fresh = Object.FindObjectsOfType<MonoBehaviour>().Where(started.Add).ToList();
        fresh.ForEach(b => Call(b, "Awake"));
        fresh.ForEach(b => Call(b, "Start"));
        if (Time.deltaTime > 0)
        {
            Each("FixedUpdate");
            Step();
        }
        invokes.RemoveAll(i => !GameObject.scene.Contains(i.b.gameObject));
        foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
        {
            invokes.Remove(i);
            if (i.repeat > 0)
                invokes.Add(i with { due = i.due + i.repeat });
            Call(i.b, i.method);
        }
        Each("Update");
        Each("LateUpdate");
        GameObject.scene.RemoveAll(g => g.destroyed);
    }

    static void Call(MonoBehaviour b, string method, params object[] args) =>
        b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);

    static void Each(string method)
    {
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(started.Contains))
            Call(b, method);
    }

    static void Enter(Collider to, Collider other, bool trigger)
    {
        var (o, h) = (other.transform.position, other.size * 0.5f);
        var point = Vector3.From(NV.Clamp(to.transform.position.n, (o - h).n, (o + h).n));
        object arg = trigger ? other : new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint(point) } };
        foreach (var b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
            Call(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", arg);
    }

    /// <summary>
    /// Bodies move by velocity with no gravity, and touching axis-aligned boxes (rotation ignored)
    /// only raise enter events; Unity also applies gravity and pushes colliding bodies apart.
    /// </summary>
    static void Step()
    {
        foreach (var r in Object.FindObjectsOfType<Rigidbody>())
            r.transform.position += r.velocity * Time.deltaTime;
        var c = Object.FindObjectsOfType<Collider>();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < c.Length; i++)
            for (int j = i + 1; j < c.Length; j++)
            {
                Collider a = c[i], b = c[j];
                var d = NV.Abs((a.transform.position - b.transform.position).n) - (a.size + b.size).n * 0.5f;
                if ((a.GetComponent<Rigidbody>() ?? b.GetComponent<Rigidbody>()) == null || d.X >= 0 || d.Y >= 0 || d.Z >= 0)
                    continue;
                now.Add((a, b));
                if (touching.Contains((a, b)))
                    continue;
                var trigger = a.isTrigger || b.isTrigger;
                Enter(a, b, trigger);
                Enter(b, a, trigger);
            }
        touching = now;
    }
}
