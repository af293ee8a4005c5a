// Stand-in for the Unity engine (UnityEngine.dll), a host that these machines lack: only the members
// that src/ and example/ call. It runs a plain frame loop with no drawing; physics is velocity and
// collider boxes of each object's world scale, and the camera is orthographic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661 // Unity's == treats a destroyed object as null; Equals stays by reference.

namespace UnityEngine {

/// <summary>The frame loop, the scenes that example/Program.cs registers, and the input that it feeds in.</summary>
public static class Engine {
    public static readonly List<GameObject> objects = new List<GameObject>();
    public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    /// <summary>Every GUI label, box, button and field of the last frame, for the show command.</summary>
    public static readonly List<string> drawn = new List<string>();
    public static Vector3 mouse, tilt;
    public static bool click, quit;
    public static KeyCode? key;
    public static Touch[] touches = new Touch[0];
    public static string typed;
    internal static int frame;
    internal static string pending;
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();
    static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

    /// <summary>Forgets every object, as a fresh launch of the program.</summary>
    public static void Reset() {
        objects.Clear();
        coroutines.Clear();
        doomed.Clear();
        contacts.Clear();
        axes.Clear();
        mouse = tilt = Vector3.zero;
        pending = null;
        quit = false;
        Time.timeScale = 1;
    }

    public static void Frame() {
        frame++;
        // Every frame counts as exactly a sixtieth of a second times timeScale, unlike Unity,
        // where deltaTime is the measured length of the last frame.
        Time.deltaTime = Time.timeScale / 60f;
        var behaviours = Active<MonoBehaviour>();
        foreach (var b in behaviours) Begin(b);
        foreach (var b in behaviours) { Begin(b); if (IsLive(b)) Call(b, "Update"); }
        foreach (var c in coroutines.ToList()) if (c.frame < frame) c.Step();
        coroutines.RemoveAll(c => c.done);
        // Physics runs once per frame, after Update and the coroutines; Unity steps physics in
        // fixed steps before Update.
        Physics.Step();
        drawn.Clear();
        foreach (var b in Active<MonoBehaviour>()) { Begin(b); if (IsLive(b)) Call(b, "OnGUI"); }
        var left = new List<(Object, float)>();
        foreach (var (obj, time) in doomed.ToList())
            if (time - Time.deltaTime > 0) left.Add((obj, time - Time.deltaTime)); else Kill(obj);
        doomed.Clear();
        doomed.AddRange(left);
        if (pending != null) Load(pending);
        click = false;
        key = null;
        touches = new Touch[0];
        typed = null;
        // Prefs are written to disk at the end of any frame that changed them, whereas Unity by
        // default writes them on quit or on an explicit Save.
        PlayerPrefs.Save();
    }

    /// <summary>Destroys every object but those kept by DontDestroyOnLoad, then builds the scene.</summary>
    public static void Load(string name) {
        pending = null;
        foreach (var g in objects.Where(g => !g.transform.Root.gameObject.keep).ToList()) Kill(g);
        Application.loadedLevelName = name;
        Console.WriteLine("LoadLevel: " + name);
        scenes[name]();
    }

    /// <summary>The components of type T on active objects, as they stand now.</summary>
    internal static List<T> Active<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToList();

    static bool IsLive(Behaviour b) => b != null && b.enabled && b.gameObject.activeInHierarchy;

    static void Begin(MonoBehaviour b) {
        if (!IsLive(b) || b.started) return;
        b.started = true;
        Call(b, "Start");
    }

    /// <summary>Awake for each component not yet woken on an active object and its children.</summary>
    internal static void Wake(GameObject g) {
        if (!g.activeInHierarchy) return;
        foreach (var c in g.components.Where(c => !c.awoken).ToList()) {
            c.awoken = true;
            if (c is MonoBehaviour) Call(c, "Awake");
            if (c is AudioSource a && a.playOnAwake) a.Play();
        }
        foreach (Transform t in g.transform) Wake(t.gameObject);
    }

    internal static object Call(object target, string method, object arg = null) {
        // GetMethod finds only public methods, so a private Update, Start or message handler is
        // never called here; Unity calls them whatever their access.
        var m = target.GetType().GetMethod(method);
        if (m == null) return null;
        try {
            return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
        } catch (TargetInvocationException e) {
            Report(e.InnerException, target, method);
            return null;
        }
    }

    internal static void Report(Exception e, object target, string method) =>
        Console.WriteLine($"{e.GetType().Name} in {target.GetType().Name}.{method}: {e.Message}");

    internal static void Kill(Object obj) {
        if (obj.destroyed) return;
        obj.destroyed = true;
        if (obj is Component c) {
            c.gameObject.components.Remove(c);
            return;
        }
        var g = (GameObject)obj;
        foreach (Transform child in g.transform) Kill(child.gameObject);
        g.transform.parentT?.children.Remove(g.transform);
        objects.Remove(g);
        foreach (var part in g.components) part.destroyed = true;
    }

    internal static void Touching(Collider a, Collider b, bool touching) {
        if (!touching) contacts.Remove((a, b));
        else if (contacts.Add((a, b))) {
            a.gameObject.SendMessage("OnCollisionEnter", new Collision { transform = b.transform });
            b.gameObject.SendMessage("OnCollisionEnter", new Collision { transform = a.transform });
        }
    }
}

public class Object {
    internal bool destroyed;
    public virtual string name { get; set; }

    public static bool operator ==(Object a, Object b) {
        bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o != null;

    /// <summary>Destroys at the end of the frame, or once t seconds of scaled time have passed.</summary>
    public static void Destroy(Object obj, float t = 0) {
        if (obj != null) Engine.doomed.Add((obj, t));
    }

    public static void DontDestroyOnLoad(Object target) =>
        ((target as GameObject)?.transform ?? ((Component)target).transform).Root.gameObject.keep = true;

    /// <summary>Clones the original's object with its children and components, active, at position.</summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
        var source = original as GameObject ?? ((Component)original).gameObject;
        var copy = source.Copy(null);
        copy.name = source.name + "(Clone)";
        // The clone is always active and its angles are zeroed whatever the rotation argument. In
        // Unity, a clone of an inactive original stays inactive and takes the given rotation.
        copy.active = true;
        copy.transform.position = position;
        copy.transform.eulerAngles = Vector3.zero;
        Engine.Wake(copy);
        return original is Component c ? copy.components[source.components.IndexOf(c)] : copy;
    }
}

public class GameObject : Object {
    internal List<Component> components = new List<Component>();
    internal bool active = true, keep;
    public string tag = "Untagged";

    public GameObject(string name) {
        this.name = name;
        components.Add(new Transform { go = this });
        Engine.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public AudioSource audio => GetComponent<AudioSource>();
    public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
        active = value;
        Engine.Wake(this);
    }

    public Component AddComponent(Type componentType) {
        var c = (Component)Activator.CreateInstance(componentType);
        c.go = this;
        components.Add(c);
        Engine.Wake(this);
        return c;
    }

    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

    /// <summary>
    /// A message that no component handles is ignored silently; Unity's SendMessage logs an error
    /// by default when it finds no receiver.
    /// </summary>
    public void SendMessage(string methodName, object value = null) {
        foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) =>
        Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

    internal GameObject Copy(Transform parent) {
        var g = (GameObject)MemberwiseClone();
        g.keep = false;
        g.components = components.Select(c => c.Copy(g)).ToList();
        Engine.objects.Add(g);
        var t = g.transform;
        t.children = new List<Transform>();
        t.parentT = parent;
        parent?.children.Add(t);
        foreach (var child in transform.children) child.gameObject.Copy(t);
        return g;
    }
}

public class Component : Object {
    internal GameObject go;
    internal bool started, awoken;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public string tag { get => go.tag; set => go.tag = value; }
    public override string name { get => go.name; set => go.name = value; }
    public Renderer renderer => GetComponent<Renderer>();
    public AudioSource audio => GetComponent<AudioSource>();
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T GetComponent<T>() where T : Component => go.GetComponent<T>();

    internal Component Copy(GameObject g) {
        var c = (Component)MemberwiseClone();
        c.go = g;
        c.started = c.awoken = false;
        return c;
    }
}

public class Behaviour : Component {
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
    /// <summary>Runs the routine to its first yield now, then on after each frame's Updates.</summary>
    public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
    public Coroutine StartCoroutine(string methodName) =>
        Coroutine.Start(this, (IEnumerator)Engine.Call(this, methodName), methodName);

    public void StopCoroutine(string methodName) {
        foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.name == methodName)) c.done = true;
    }

    public static void print(object message) => Console.WriteLine(message);
}

public class Coroutine {
    internal MonoBehaviour owner;
    internal string name;
    internal bool done;
    internal int frame;
    IEnumerator routine;
    object wait;

    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name) {
        var c = new Coroutine { owner = owner, routine = routine, name = name };
        Engine.coroutines.Add(c);
        c.Next();
        return c;
    }

    internal void Step() {
        if (owner == null) done = true;
        else if (wait is WaitForSeconds w && (w.seconds -= Time.deltaTime) > 0.0001f) return;
        else if (wait is Coroutine inner && !inner.done) return;
        else Next();
    }

    void Next() {
        frame = Engine.frame;
        try {
            if (routine.MoveNext()) wait = routine.Current; else done = true;
        } catch (Exception e) {
            Engine.Report(e, owner, name ?? "coroutine");
            done = true;
        }
    }
}

public class WaitForSeconds {
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class Transform : Component, IEnumerable {
    internal Transform parentT;
    internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    Vector3 angles;

    /// <summary>The object's own angles, kept as set and wrapped to 0..360.</summary>
    public Vector3 eulerAngles {
        get => angles;
        set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
    }

    static float Wrap(float a) => (a % 360 + 360) % 360;

    /// <summary>Setting it keeps the world position.</summary>
    public Transform parent {
        get => parentT;
        set {
            var p = position;
            parentT?.children.Remove(this);
            parentT = value;
            value?.children.Add(this);
            position = p;
        }
    }

    public Vector3 position {
        get => parentT is null ? localPosition : parentT.TransformPoint(localPosition);
        set => localPosition = parentT is null ? value : parentT.InverseTransformPoint(value);
    }

    public Vector3 lossyScale => parentT is null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
    internal Transform Root => parentT is null ? this : parentT.Root;

    public Transform GetChild(int index) => children[index];

    /// <summary>Over a copy of the children, so a child may be re-parented inside the loop.</summary>
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

    public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles = angles + new Vector3(xAngle, yAngle, zAngle);
    public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);
    public void Translate(Vector3 translation) => position += TransformDirection(translation);

    public Vector3 TransformPoint(Vector3 p) {
        p = localPosition + Turn(Vector3.Scale(localScale, p), angles, false);
        return parentT is null ? p : parentT.TransformPoint(p);
    }

    public Vector3 InverseTransformPoint(Vector3 p) {
        if (!(parentT is null)) p = parentT.InverseTransformPoint(p);
        p = Turn(p - localPosition, angles, true);
        return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
    }

    public Vector3 TransformDirection(Vector3 d) {
        d = Turn(d, angles, false);
        return parentT is null ? d : parentT.TransformDirection(d);
    }

    public Vector3 InverseTransformDirection(Vector3 d) =>
        Turn(parentT is null ? d : parentT.InverseTransformDirection(d), angles, true);

    /// <summary>Turns about z, then x, then y, as Unity's Euler angles do; back undoes it.</summary>
    static Vector3 Turn(Vector3 v, Vector3 e, bool back) => back
        ? Spin(Spin(Spin(v, 1, -e.y), 0, -e.x), 2, -e.z)
        : Spin(Spin(Spin(v, 2, e.z), 0, e.x), 1, e.y);

    static Vector3 Spin(Vector3 v, int axis, float degrees) {
        float c = (float)Math.Cos(degrees * Math.PI / 180), s = (float)Math.Sin(degrees * Math.PI / 180);
        if (axis == 0) return new Vector3(v.x, v.y * c - v.z * s, v.y * s + v.z * c);
        if (axis == 1) return new Vector3(v.x * c + v.z * s, v.y, -v.x * s + v.z * c);
        return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }
}

public class Renderer : Component {
    public Material material = new Material();
}

public class Material {
    public Color color = Color.white;
    public void SetColor(string propertyName, Color color) => this.color = color;
}

public class AudioSource : Behaviour {
    public bool playOnAwake;
    public void Play() => Console.WriteLine("AudioSource.Play: " + name);
}

public static class AudioListener {
    public static float volume = 1;
}

public class ParticleEmitter : Component {
    public bool emit;
}

public class Rigidbody : Component {
    public Vector3 velocity;
}

/// <summary>A box of its object's world scale around its world position.</summary>
public class Collider : Component {
    /// <summary>
    /// Every collider is an axis-aligned box of its world scale, ignoring rotation and shape, and
    /// faces that merely touch do not count as overlapping.
    /// </summary>
    internal bool Overlaps(Collider other) {
        Vector3 d = transform.position - other.transform.position, a = transform.lossyScale, b = other.transform.lossyScale;
        for (int i = 0; i < 3; i++)
            if (Math.Abs(d[i]) * 2 >= Math.Abs(a[i]) + Math.Abs(b[i])) return false;
        return true;
    }
}

public class Collision {
    public Transform transform;
}

public struct RaycastHit {
    public Transform transform;
}

public struct Ray {
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
}

public static class Physics {
    /// <summary>Moves each rigidbody by its velocity, then tells both objects of each new overlap.</summary>
    internal static void Step() {
        // No gravity and no collision response: bodies move only by their velocity, unlike a Unity
        // Rigidbody, which falls by default.
        foreach (var body in Engine.Active<Rigidbody>()) body.transform.position += body.velocity * Time.deltaTime;
        var colliders = Engine.Active<Collider>();
        foreach (var a in colliders.Where(c => c.rigidbody != null))
            foreach (var b in colliders.Where(c => c.gameObject != a.gameObject))
                Engine.Touching(a, b, a.Overlaps(b));
    }

    /// <summary>Hits the nearest active collider box that the ray meets within maxDistance.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
        hitInfo = default;
        foreach (var c in Engine.Active<Collider>()) {
            Vector3 p = c.transform.position, size = c.transform.lossyScale;
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3 && near <= far; i++) {
                float o = ray.origin[i], d = ray.direction[i], lo = p[i] - Math.Abs(size[i]) / 2, hi = p[i] + Math.Abs(size[i]) / 2;
                if (Math.Abs(d) < 1e-6f) {
                    if (o < lo || o > hi) far = -1;
                } else {
                    near = Math.Max(near, Math.Min((lo - o) / d, (hi - o) / d));
                    far = Math.Min(far, Math.Max((lo - o) / d, (hi - o) / d));
                }
            }
            if (near > far) continue;
            hitInfo.transform = c.transform;
            maxDistance = near;
        }
        return hitInfo.transform != null;
    }
}

/// <summary>An orthographic camera looking along its own z.</summary>
public class Camera : Behaviour {
    /// <summary>
    /// Always orthographic, unlike Unity's default perspective camera. With size 5 on a
    /// 480-pixel-high screen, a pixel is 10/480, about 0.021 units, and pixel (400, 240) of 800x480
    /// casts from the camera's own position.
    /// </summary>
    public float orthographicSize = 5;

    public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
        .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

    float UnitsPerPixel => orthographicSize * 2 / Screen.height;

    public Ray ScreenPointToRay(Vector3 position) => new Ray(
        transform.position + transform.TransformDirection(new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0) * UnitsPerPixel),
        transform.TransformDirection(Vector3.forward));

    public Vector3 WorldToScreenPoint(Vector3 position) {
        var p = transform.InverseTransformDirection(position - transform.position);
        return new Vector3(p.x / UnitsPerPixel + Screen.width / 2f, p.y / UnitsPerPixel + Screen.height / 2f, p.z);
    }
}

public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => default;
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float this[int index] => index == 0 ? x : index == 1 ? y : z;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
}

public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
}

/// <summary>Only the identity rotation is asked for.</summary>
public struct Quaternion {
    public static Quaternion identity => default;
}

public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1, 1);
    public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
}

public static class Mathf {
    public static float Abs(float f) => Math.Abs(f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    public static int RoundToInt(float f) => (int)Math.Round(f);
}

public static class Random {
    static readonly System.Random random = new System.Random();
    /// <summary>max is exclusive.</summary>
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Time {
    public static float timeScale = 1;
    /// <summary>A sixtieth of a second, scaled by timeScale.</summary>
    public static float deltaTime { get; internal set; }
}

/// <summary>
/// Only four keys exist, so parsing any other key name fails.
/// </summary>
public enum KeyCode { Escape, P, R, Space }

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch {
    public Vector2 position;
    public TouchPhase phase;
}

public static class Input {
    public static Vector3 mousePosition => Engine.mouse;
    public static Vector3 acceleration => Engine.tilt;
    public static int touchCount => Engine.touches.Length;
    public static Touch[] touches => Engine.touches;
    public static Touch GetTouch(int index) => Engine.touches[index];
    /// <summary>
    /// Only "Fire1" is ever down, and only in a frame with a click.
    /// </summary>
    public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && Engine.click;
    public static bool GetKeyDown(KeyCode key) => Engine.key == key;
    /// <summary>
    /// An axis never set reads 0, whereas Unity throws for an axis not defined in its input
    /// settings.
    /// </summary>
    public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out var v) ? v : 0;
}

public static class Screen {
    public static int width = 800, height = 480;
    public static bool fullScreen;

    public static void SetResolution(int width, int height, bool fullscreen) {
        Screen.width = width;
        Screen.height = height;
        fullScreen = fullscreen;
    }
}

public static class Application {
    public static string loadedLevelName;

    /// <summary>Loads at the end of the frame, through the scenes that example/Program.cs registers.</summary>
    public static void LoadLevel(string name) => Engine.pending = name;

    public static void Quit() {
        Engine.quit = true;
        Console.WriteLine("Application.Quit");
    }

    /// <summary>
    /// Prints the script instead of running it in a page.
    /// </summary>
    public static void ExternalEval(string script) => Console.WriteLine("ExternalEval: " + script);

    public static void ExternalCall(string functionName, params object[] args) => Console.WriteLine(
        $"ExternalCall: {functionName}({string.Join(", ", args.Select(a => a is string ? $"\"{a}\"" : a))})");
}

/// <summary>Kept in a file (PLAYERPREFS, else playerprefs.txt), written at the end of each frame that changed it.</summary>
public static class PlayerPrefs {
    /// <summary>
    /// Unity keeps prefs in a platform-specific store, not in a file named by an environment
    /// variable.
    /// </summary>
    public static readonly string path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
    static Dictionary<string, object> values;
    static bool dirty;

    static Dictionary<string, object> Values {
        get {
            if (values != null) return values;
            values = new Dictionary<string, object>();
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0]) {
                int eq = line.IndexOf('=');
                string key = line.Substring(2, eq - 2), value = line.Substring(eq + 1);
                values[key] = line[0] == 'f' ? float.Parse(value, CultureInfo.InvariantCulture)
                    : line[0] == 'i' ? int.Parse(value) : (object)value;
            }
            return values;
        }
    }

    static void Set(string key, object value) {
        if (Values.TryGetValue(key, out var old) && old.Equals(value)) return;
        Values[key] = value;
        dirty = true;
    }

    public static void SetFloat(string key, float value) => Set(key, value);
    public static void SetInt(string key, int value) => Set(key, value);
    public static void SetString(string key, string value) => Set(key, value);
    public static float GetFloat(string key) => Values.TryGetValue(key, out var v) && v is float f ? f : 0;
    public static int GetInt(string key) => Values.TryGetValue(key, out var v) && v is int i ? i : 0;
    public static string GetString(string key) => Values.TryGetValue(key, out var v) && v is string s ? s : "";
    public static bool HasKey(string key) => Values.ContainsKey(key);

    public static void DeleteAll() {
        Values.Clear();
        dirty = true;
    }

    public static void Save() {
        if (!dirty) return;
        File.WriteAllLines(path, Values.OrderBy(kv => kv.Key).Select(kv =>
            $"{(kv.Value is float ? 'f' : kv.Value is int ? 'i' : 's')} {kv.Key}={Convert.ToString(kv.Value, CultureInfo.InvariantCulture)}"));
        dirty = false;
    }
}
}
