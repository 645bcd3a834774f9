// Stand-in for the Unity engine: what the game calls, and in Engine the host's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3(float x, float y, float z) {
    public float x = x, y = y, z = z;
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 MoveTowards(Vector3 from, Vector3 to, float step) {
        float d = Distance(from, to);
        return d <= step ? to : from + (to - from) * (step / d);
    }
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

// Kept as Euler angles: turns add up.
public struct Quaternion {
    public float x, y, z;
    public static Quaternion Euler(float x, float y, float z) => new() { x = x, y = y, z = z };
    public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(a.x + b.x, a.y + b.y, a.z + b.z);
}

public class Object {
    public string name;
    /// <summary>
    /// In this stub Destroy casts to GameObject, so a component cannot be destroyed alone as in
    /// Unity; the object leaves the list at the end of the first frame whose time has reached the
    /// delay.
    /// </summary>
    public static void Destroy(Object o, float delay = 0) => ((GameObject)o).due = Time.time + delay;
    public static T FindObjectOfType<T>() => Engine.Active<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() => Engine.Active<T>();

    // References inside the copy point at the copies.
    public static T Instantiate<T>(T original) where T : Object {
        var copies = new Dictionary<Object, Object>();
        Copy((original as Component)?.gameObject ?? original as GameObject, null, copies);
        foreach (Object o in copies.Values)
            foreach (FieldInfo f in o.GetType().GetFields(Engine.All))
                if (f.GetValue(o) is Object v && copies.ContainsKey(v))
                    f.SetValue(o, copies[v]);
        return (T)copies[original];
    }

    /// <summary>
    /// Unlike Unity, copies keep the plain name with no (Clone), start active whatever the
    /// original's state, and skip the Transform, so each copy starts at the origin instead of the
    /// original's position.
    /// </summary>
    static void Copy(GameObject g, Transform parent, Dictionary<Object, Object> copies) {
        var c = new GameObject(g.name);
        c.transform.SetParent(parent);
        copies[g] = c;
        foreach (Component k in g.components.Skip(1)) {
            var n = (Component)k.MemberwiseClone();
            n.gameObject = c;
            c.components.Add(n);
            copies[k] = n;
        }
        foreach (Transform child in g.transform.children)
            Copy(child.gameObject, c.transform, copies);
    }
}

public class GameObject : Object {
    public List<Component> components = new();
    public Transform transform;
    public bool activeSelf = true;
    internal float due = float.MaxValue;
    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }
    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new() {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
}

public class Component : Object {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component {
    Vector3 world;
    public Vector3 position { get => world; set { children.ForEach(c => c.position += value - world); world = value; } }
    public Quaternion rotation;
    public Transform parent;
    public List<Transform> children = new();
    public void SetParent(Transform p) {
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
    }
    public void LookAt(Vector3 target) {
        Vector3 d = target - position;
        float toDegrees = 180 / MathF.PI;
        rotation = Quaternion.Euler(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * toDegrees, MathF.Atan2(d.x, d.z) * toDegrees, 0);
    }
}

public class MonoBehaviour : Component {
    internal bool started;
}

public class Collider2D : Component {
    public float radius = 0.5f;
}

public class ParticleSystem : Component {
    public bool isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class Animator : Component {
    public string state;
    public void Play(string state) => this.state = state;
    public void Update(float deltaTime) { }
}

public class AudioClip : Object { }

public class AudioSource : Component {
    public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
}

public class Material : Object {
    Dictionary<string, float> floats = new();
    public void SetFloat(string name, float value) => floats[name] = value;
    public float GetFloat(string name) => floats[name];
}

public static class Time {
    public static float time, deltaTime = Engine.step, smoothDeltaTime = Engine.step;
}

public static class Input {
    public static bool anyKey;
    public static string inputString = "";
}

public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Engine {
    public const float step = 0.02f;
    public static List<GameObject> objects = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static T[] Active<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

    public static GameObject Find(string name) => objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static void Send(IEnumerable<Component> to, string method, params object[] args) {
        foreach (MonoBehaviour m in to.OfType<MonoBehaviour>())
            m.GetType().GetMethod(method, All)?.Invoke(m, args);
    }

    /// <summary>
    /// Awake runs here together with Start, on an object's first active frame, not on creation as
    /// in Unity; trigger messages come from circle overlap of any two Collider2Ds, trigger flag or
    /// not.
    /// </summary>
    public static void Frame() {
        MonoBehaviour[] fresh = Active<MonoBehaviour>().Where(b => !b.started).ToArray();
        Send(fresh, "Awake");
        Send(fresh, "Start");
        foreach (MonoBehaviour b in fresh)
            b.started = true;
        Send(Active<MonoBehaviour>(), "Update");
        Collider2D[] colliders = Active<Collider2D>();
        foreach (Collider2D a in colliders)
            foreach (Collider2D b in colliders)
                if (a != b && Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius != touching.Contains((a, b))) {
                    bool enter = touching.Add((a, b)) || !touching.Remove((a, b));
                    Send(a.gameObject.components, enter ? "OnTriggerEnter2D" : "OnTriggerExit2D", b);
                }
        foreach (GameObject g in objects.Where(g => g.due <= Time.time).ToList()) {
            objects.Remove(g);
            g.SetActive(false);
        }
        Time.time += step;
        Input.anyKey = false;
        Input.inputString = "";
    }

    public static void Run(float seconds) {
        for (int i = 0; i < Math.Round(seconds / step); i++)
            Frame();
    }

    public static void Keys(string text) {
        Input.anyKey = true;
        Input.inputString = text + "\n";
        Frame();
    }

    public static void Click(GameObject g) => Send(g.components, "OnMouseUpAsButton");
}
