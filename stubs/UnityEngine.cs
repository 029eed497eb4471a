// Stand-in for the Unity engine: only the members the game's scripts call, plus Engine, which lets the example
// load a scene and step its frames. Its UI, EventSystems and Events stand in UnityEngine.UI.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

// The engine's part: one scene, stepped a frame of 0.02 s at a time.
public static class Engine
{
    public static void Reset()
    {
        foreach (GameObject gameObject in GameObject.All.ToArray())
            Object.Destroy(gameObject);
    }

    // A GameObject outside the scene, as a prefab asset is.
    public static GameObject Asset(string name) => new GameObject(name) { asset = true };

    public static void Frame()
    {
        Pass(null);
        // Runs FixedUpdate and the physics step exactly once per frame, where Unity runs them zero
        // or more times depending on elapsed time.
        Pass("FixedUpdate");
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            body.Step();
        Pass("Update");
        foreach (Coroutine routine in Coroutine.Running.ToArray())
            routine.Step();
        Pass("LateUpdate");
        Time.frameCount++;
    }

    private static void Pass(string message)
    {
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour.isActiveAndEnabled && !behaviour.started)
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            if (message != null && behaviour.isActiveAndEnabled)
                behaviour.Send(message);
        }
    }
}

public class Object
{
    internal bool destroyed;
    public string name;

    public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;
    public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void DontDestroyOnLoad(Object target) { }

    public static T[] FindObjectsOfType<T>() => GameObject.All.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

    /// <summary>
    /// Destroys at once and sends OnDisable but no OnDestroy; Unity defers destruction to the end
    /// of the frame and calls OnDestroy.
    /// </summary>
    public static void Destroy(GameObject obj)
    {
        if (!obj)
            return;
        foreach (Transform child in obj.transform)
            Destroy(child.gameObject);
        foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
            behaviour.Send("OnDisable");
        obj.components.ForEach(c => c.destroyed = true);
        obj.destroyed = true;
        obj.transform.parent = null;
        GameObject.All.Remove(obj);
    }

    // Copies the object with its components and children; references inside the copy point into the copy.
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var map = new Dictionary<Object, Object>();
        GameObject copy = Clone(original, map);
        object Map(object value) => value is Object target && map.ContainsKey(target) ? map[target] : value;
        foreach (Object obj in map.Values)
            for (Type type = obj.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(obj);
                    if (value is Object[] array)
                        Array.Copy(array.Select(Map).ToArray(), (Array)(value = array.Clone()), array.Length);
                    // Apart from Object arrays, reference fields such as lists stay shared with
                    // the original, whereas Unity's copy gives the clone its own serialized lists.
                    field.SetValue(obj, Map(value));
                }
        copy.asset = false;
        copy.transform.parent = parent;
        foreach (GameObject gameObject in map.Values.OfType<GameObject>().Where(g => g.activeInHierarchy))
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>())
                behaviour.Send("Awake");
        return copy;
    }

    private static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
    {
        GameObject copy = (GameObject)original.MemberwiseClone();
        map[original] = copy;
        GameObject.All.Add(copy);
        copy.components = original.components.Select(c => (Component)(map[c] = (Object)c.MemberwiseClone())).ToList();
        copy.transform = (Transform)map[original.transform];
        copy.transform.children = original.transform.children.Select(c => Clone(c.gameObject, map).transform).ToList();
        return copy;
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> All = new List<GameObject>();
    internal List<Component> components = new List<Component>();
    internal bool asset;

    /// <summary>
    /// Any string can be set as a tag here; Unity throws for a tag not defined in its tag manager.
    /// </summary>
    public string tag = "Untagged";
    public int layer;

    public GameObject(string name)
    {
        this.name = name;
        All.Add(this);
        this.transform = AddComponent<Transform>();
    }

    public Transform transform { get; internal set; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && !asset && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only flips the flag and sends no OnEnable, OnDisable or Awake, where Unity sends them on
    /// activation changes; components added while the object was inactive never get Awake here.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        // Sends Awake but not OnEnable, and RequireComponent is ignored, unlike Unity.
        if (component is MonoBehaviour && activeInHierarchy)
            component.Send("Awake");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Searches inactive children too; Unity's version skips inactive objects by default.
    /// </summary>
    public T GetComponentInChildren<T>() => components.OfType<T>().Concat(transform.children.Select(c => c.GetComponentInChildren<T>()).Where(c => c != null)).FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

    internal void Send(string method, params object[] args)
    {
        MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (info != null && info.GetParameters().Length == args.Length)
            info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

public class Behaviour : Component
{
    private bool on = true;

    public bool enabled
    {
        get => on;
        set
        {
            // Turning a behaviour back on sends no OnEnable, unlike Unity.
            if (on && !value && isActiveAndEnabled)
                Send("OnDisable");
            on = value;
        }
    }

    public bool isActiveAndEnabled => !destroyed && on && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(this, routine);
}

public class Transform : Component, IEnumerable
{
    internal List<Transform> children = new List<Transform>();
    private Transform parentTransform;

    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public Vector3 position
    {
        get => parent ? parent.position + parent.rotation * localPosition : localPosition;
        set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
    }

    public Quaternion rotation
    {
        get => parent ? parent.rotation * localRotation : localRotation;
        set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
    }

    public Vector3 eulerAngles // pitch and yaw in degrees; nothing here rolls
    {
        get => rotation.eulerAngles;
        set => rotation = Quaternion.Euler(value.x, value.y, value.z);
    }

    public Vector3 forward => rotation * Vector3.forward;

    public void Translate(Vector3 translation) => position += rotation * translation;

    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
}

public class YieldInstruction
{
    internal virtual bool KeepWaiting => false;
}

/// <summary>
/// Resumes at the next frame's coroutine pass, after Update, not at the end of the current frame as
/// in Unity.
/// </summary>
public class WaitForEndOfFrame : YieldInstruction { }

public class WaitForSeconds : YieldInstruction
{
    private readonly float end;

    public WaitForSeconds(float seconds) => end = Time.time + seconds;

    internal override bool KeepWaiting => Time.time < end - 0.001f;
}

public class WaitUntil : YieldInstruction
{
    private readonly Func<bool> predicate;

    public WaitUntil(Func<bool> predicate) => this.predicate = predicate;

    internal override bool KeepWaiting => !predicate();
}

/// <summary>
/// Yielding a Coroutine does not wait for it to finish here, since its KeepWaiting is false; Unity
/// waits for it.
/// </summary>
public class Coroutine : YieldInstruction
{
    internal static readonly List<Coroutine> Running = new List<Coroutine>();
    private readonly MonoBehaviour owner;
    private readonly IEnumerator routine;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.owner = owner;
        this.routine = routine;
        Running.Add(this);
        Step();
    }

    internal void Step()
    {
        bool alive = owner && owner.gameObject.activeInHierarchy;
        if (alive && (routine.Current as YieldInstruction)?.KeepWaiting == true)
            return;
        if (!alive || !routine.MoveNext())
            Running.Remove(this);
    }
}

public static class Time
{
    public static int frameCount;
    /// <summary>
    /// Fixed at 0.02 s, so Time.time is frameCount × 0.02; Unity's value varies with real frame
    /// time.
    /// </summary>
    public static float deltaTime => 0.02f;
    public static float time => frameCount * deltaTime;
}

public enum KeyCode { Return, K }

// What the example feeds each frame: the inputs held and the text typed.
public static class Input
{
    private static Dictionary<string, float> held = new Dictionary<string, float>(), before = held;

    public static string inputString { get; private set; } = "";

    public static void Feed(Dictionary<string, float> inputs, string typed)
    {
        before = held;
        held = inputs;
        inputString = typed;
    }

    public static float GetAxis(string axisName) => held.TryGetValue(axisName, out float value) ? value : 0;
    public static bool GetButton(string buttonName) => held.ContainsKey(buttonName);
    public static bool GetButtonDown(string buttonName) => held.ContainsKey(buttonName) && !before.ContainsKey(buttonName);
    public static bool GetKey(KeyCode key) => GetButton(key.ToString());
    public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);

    public float this[int index] => index == 0 ? x : index == 1 ? y : z;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public Vector3 eulerAngles // pitch and yaw in degrees; nothing here rolls
    {
        get
        {
            Vector3 f = this * Vector3.forward;
            Func<double, float> degrees = a => (float)((a * 180 / Math.PI + 360) % 360);
            return new Vector3(degrees(-Math.Asin(Mathf.Clamp(f.y, -1, 1))), degrees(Math.Atan2(f.x, f.z)), 0);
        }
    }

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
        return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
        return v + t * q.w + Vector3.Cross(u, t);
    }

    public static Quaternion Euler(float x, float y, float z)
    {
        Func<float, float> s = a => (float)Math.Sin(a * Math.PI / 360), c = a => (float)Math.Cos(a * Math.PI / 360);
        return new Quaternion(0, s(y), 0, c(y)) * new Quaternion(s(x), 0, 0, c(x)) * new Quaternion(0, 0, s(z), c(z));
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Mathf.Clamp(t, 0, 1);
        Quaternion q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
        float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
}

public static class Random
{
    /// <summary>
    /// Seeded with 0, so every run gives the same sequence; Unity seeds it differently each run.
    /// </summary>
    private static readonly System.Random Generator = new System.Random(0);

    public static int Range(int minInclusive, int maxExclusive) => Generator.Next(minInclusive, maxExclusive);
}

public struct LayerMask
{
    private static readonly List<string> Names = new List<string> { "Default" };
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;

    /// <summary>
    /// An unknown name is added as the next layer, with no limit of 32; Unity returns -1 for it.
    /// </summary>
    public static int NameToLayer(string layerName)
    {
        if (!Names.Contains(layerName))
            Names.Add(layerName);
        return Names.IndexOf(layerName);
    }
}

public struct Bounds
{
    public Vector3 center;
}

// A box of the given size, centred on its transform.
public class Collider : Behaviour
{
    public Vector3 size = new Vector3(1, 1, 1);

    public Bounds bounds => new Bounds { center = transform.position };
}

public struct RaycastHit
{
    public Collider collider;
    public Transform transform => collider.transform;
}

public static class Physics
{
    // The nearest enabled collider in the mask that the ray enters within the distance, not one it starts in.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
    {
        hitInfo = default;
        foreach (Collider collider in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0))
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            Vector3 center = collider.transform.position;
            for (int i = 0; i < 3; i++)
            {
                float a = (center[i] - collider.size[i] / 2 - origin[i]) / direction[i];
                float b = (center[i] + collider.size[i] / 2 - origin[i]) / direction[i];
                enter = Math.Max(enter, Math.Min(a, b));
                exit = Math.Min(exit, Math.Max(a, b));
            }
            if (enter >= 0 && enter <= exit && enter <= maxDistance)
            {
                maxDistance = enter;
                hitInfo.collider = collider;
            }
        }
        return hitInfo.collider != null;
    }
}

public enum ForceMode { Impulse }

public class Rigidbody : Component
{
    public Vector3 velocity;

    public void AddForce(Vector3 force, ForceMode mode) => velocity += force; // an impulse on a mass of 1

    // A fixed step: gravity, then velocity, resting on top of another enabled collider.
    internal void Step()
    {
        velocity.y -= 9.81f * Time.deltaTime;
        Vector3 next = transform.position + velocity * Time.deltaTime;
        Collider own = GetComponent<Collider>();
        float half = own.size.y / 2;
        foreach (Collider other in Object.FindObjectsOfType<Collider>().Where(c => c != own && c.enabled))
        {
            Vector3 at = other.transform.position;
            float top = at.y + other.size.y / 2;
            if (transform.position.y - half >= top - 0.001f && next.y - half < top
                && Math.Abs(next.x - at.x) < (own.size.x + other.size.x) / 2 && Math.Abs(next.z - at.z) < (own.size.z + other.size.z) / 2)
            {
                next.y = top + half;
                velocity = default;
            }
        }
        transform.position = next;
    }
}

public class Camera : Behaviour
{
    public float fieldOfView = 60;

    /// <summary>
    /// Returns any camera on an active object and ignores tags; Unity's needs an enabled camera
    /// tagged MainCamera.
    /// </summary>
    public static Camera main => Object.FindObjectOfType<Camera>();
}

public class Canvas : Behaviour { }

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
}

public static class Application
{
    public static int targetFrameRate = -1;
    public static string dataPath => AppContext.BaseDirectory;
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static bool visible = true;
    public static CursorLockMode lockState;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
}

public class SerializeField : Attribute { }

public class HideInInspector : Attribute { }

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

public class RequireComponent : Attribute
{
    public RequireComponent(Type type) { }
}
