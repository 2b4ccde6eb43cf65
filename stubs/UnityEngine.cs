// Stand-in for the Unity engine: objects and components with the engine's life cycle, a frame
// loop with coroutines, the vector math the plug-in uses, a seedable Random, and an AssetBundle that
// reads the placeholder bundle's "Name: Component, Component" lines. No rendering, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name = "";

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(object)original).gameObject;
            var copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            var added = source.components.Where(c => c is not Transform).Select(c => copy.Attach(c.Copy())).ToList();
            Engine.Live.AddRange(added);
            added.ForEach(c => Engine.Call(c, "Awake"));
            added.ForEach(c => { if (c is Behaviour { enabled: true }) Engine.Call(c, "OnEnable"); });
            return original is GameObject ? (T)(object)copy : (T)(object)added[source.components.IndexOf((Component)(object)original) - 1];
        }

        /// <summary>
        /// Destroys at once and removes every component of the object, even when only one component
        /// is passed. Unity waits until the end of the frame, and given a component it removes only
        /// that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            foreach (var c in go.components.ToList())
            {
                if (c is Behaviour { enabled: true }) Engine.Call(c, "OnDisable");
                Engine.Call(c, "OnDestroy");
                go.components.Remove(c);
                Engine.Live.Remove(c);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public readonly Transform transform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        /// <summary>Adds a component to a prefab: no life cycle runs, as for an asset.</summary>
        internal Component AddPrefabComponent(Type type) => Attach((Component)Activator.CreateInstance(type));

        public Component AddComponent(Type type)
        {
            var c = AddPrefabComponent(type);
            Engine.Live.Add(c);
            Engine.Call(c, "Awake");
            if (c is Behaviour { enabled: true }) Engine.Call(c, "OnEnable");
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        /// <summary>
        /// MemberwiseClone shares each list or other reference field between the original and its
        /// copy. Unity's Instantiate copies serialized fields, so a clone gets its own lists.
        /// </summary>
        internal virtual Component Copy() => (Component)MemberwiseClone();
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        // No hierarchy here: every object stands alone, so its children and parents are itself.
        public T GetComponentInChildren<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 forward => rotation * Vector3.forward;
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                // OnEnable or OnDisable runs on any component, a prefab's included, live or not.
                // Unity calls them only for components of active objects in a scene.
                if (_enabled == value) return;
                _enabled = value;
                Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Each frame steps the routine once, whatever it yields, so a WaitForSeconds or other
        /// yield instruction waits just one frame. Unity waits as long as the instruction says.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Engine.Coroutines.Remove(routine);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour Owner;
        private readonly IEnumerator _routine;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { Owner = owner; _routine = routine; }
        internal void Step() { if (!_routine.MoveNext()) Engine.Coroutines.Remove(this); }
    }

    /// <summary>
    /// The engine's player loop, run by the host: each frame calls FixedUpdate at the fixed step,
    /// then Update, then steps the coroutines; Time moves with it.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Component> Live = new();
        internal static readonly List<Coroutine> Coroutines = new();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new();

        internal static void Call(Component component, string method)
        {
            var key = (component.GetType(), method);
            if (!Methods.TryGetValue(key, out var info))
            {
                for (var t = key.Item1; t != null && info == null; t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                Methods[key] = info;
            }
            try { info?.Invoke(component, null); }
            catch (TargetInvocationException e) { Debug.LogError($"{component.GetType().Name}.{method}: {e.InnerException}"); }
        }

        public static void RunFrames(int frames, float deltaTime = 1f / 50f)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.deltaTime = deltaTime;
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + deltaTime + 1e-5f)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    ForEachEnabled("FixedUpdate");
                }
                Time.time += deltaTime;
                ForEachEnabled("Update");
                foreach (var coroutine in Coroutines.ToList())
                    if (Coroutines.Contains(coroutine) && Live.Contains(coroutine.Owner)) coroutine.Step();
            }
        }

        private static void ForEachEnabled(string method)
        {
            foreach (var c in Live.ToList())
                if (c is Behaviour { enabled: true } && Live.Contains(c)) Call(c, method);
        }
    }

    public static class Application
    {
        /// <summary>Quits as the engine does: every live component is disabled and destroyed.</summary>
        public static void Quit()
        {
            // No OnApplicationQuit is sent here. Unity calls it on scripts before they are
            // disabled and destroyed.
            foreach (var c in Engine.Live.ToList())
                if (Engine.Live.Contains(c)) Object.Destroy(c.gameObject);
            Engine.Coroutines.Clear();
        }
    }

    public static class Time
    {
        /// <summary>
        /// These are public fields that RunFrames sets; Unity's time values are read-only.
        /// </summary>
        public static float time;
        public static float fixedTime;
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes only to the console, where Unity records an error-level entry in its log.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class SystemInfo
    {
        /// <summary>Settable here, so a host can run without graphics.</summary>
        public static Rendering.GraphicsDeviceType graphicsDeviceType = Rendering.GraphicsDeviceType.Vulkan;
    }

    /// <summary>
    /// AddComponent here ignores this attribute. Unity refuses a second component of a marked class
    /// on one object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    /// <summary>
    /// These attributes drop their arguments. Unity's keep them in public fields (header, tooltip,
    /// min and max).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator *(Vector2 v, float d) => new(v.x * d, v.y * d);
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 forward => new(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        /// <summary>
        /// Equals uses the approximate == here, so vectors within 1e-5 of each other count as
        /// equal. Unity's Equals compares each component exactly.
        /// </summary>
        public bool Equals(Vector3 other) => this == other;
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static float Angle(Vector3 from, Vector3 to)
        {
            float d = from.magnitude * to.magnitude;
            return d < 1e-8f ? 0f : (float)(Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg);
        }

        /// <summary>The angle from one vector to another, signed by the side of the axis it turns.</summary>
        public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis) =>
            Angle(from, to) * (Dot(axis, Cross(from, to)) < 0f ? -1f : 1f);

        /// <summary>Turns current toward target by at most maxRadiansDelta, its length by at most maxMagnitudeDelta.</summary>
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float lenA = current.magnitude, lenB = target.magnitude;
            if (lenA < 1e-5f || lenB < 1e-5f) return target;
            float angle = Angle(current, target) * Mathf.Deg2Rad;
            float length = lenA + Mathf.Clamp(lenB - lenA, -maxMagnitudeDelta, maxMagnitudeDelta);
            Vector3 a = current / lenA, b = target / lenB;
            if (angle <= maxRadiansDelta || angle < 1e-6f) return b * length;
            Vector3 axis = Cross(a, b);
            if (axis.magnitude < 1e-6f) axis = Math.Abs(a.y) < 0.99f ? Cross(a, up) : Cross(a, forward);
            return Quaternion.AngleAxis(maxRadiansDelta * Mathf.Rad2Deg, axis.normalized) * a * length;
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new(0, 0, 0, 1);

        public static Quaternion AngleAxis(float degrees, Vector3 axis)
        {
            float half = degrees * Mathf.Deg2Rad / 2f, s = (float)Math.Sin(half);
            axis = axis.normalized;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        /// <summary>The rotation whose forward is the given direction and whose up leans to the given up.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            // A zero forward quietly gives identity; Unity also returns identity but logs that the
            // viewing vector is zero.
            if (f.magnitude < 1e-5f) return identity;
            Vector3 r = Vector3.Cross(upwards, f).normalized;
            if (r.magnitude < 1e-5f) r = Vector3.Cross(Vector3.forward, f).normalized;
            Vector3 u = Vector3.Cross(f, r);
            // Rotation matrix columns r, u, f to quaternion.
            float trace = r.x + u.y + f.z;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
            }
            if (r.x > u.y && r.x > f.z)
            {
                float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
                return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
                return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float t = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color clear => new(0, 0, 0, 0);
        public static implicit operator Color32(Color c) =>
            new((byte)Math.Round(Mathf.Clamp01(c.r) * 255), (byte)Math.Round(Mathf.Clamp01(c.g) * 255), (byte)Math.Round(Mathf.Clamp01(c.b) * 255), (byte)Math.Round(Mathf.Clamp01(c.a) * 255));
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Texture2D : Object
    {
        public readonly int width, height;
        private readonly Color[] _pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; _pixels = new Color[width * height]; }
        /// <summary>
        /// A coordinate outside the texture indexes the flat array directly, so it reads another
        /// row or throws. Unity clamps or repeats it by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => _pixels[y * width + x];
        public void SetPixels(Color[] colors) => colors.CopyTo(_pixels, 0);
        /// <summary>
        /// Empty here. Unity uploads the pixels to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Abs(float f) => Math.Abs(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);

        /// <summary>Gradient noise in 0..1 on a lattice of whole numbers.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
            float xf = x - xi, yf = y - yi;
            float u = Fade(xf), v = Fade(yf);
            float n00 = Grad(xi, yi, xf, yf), n10 = Grad(xi + 1, yi, xf - 1, yf);
            float n01 = Grad(xi, yi + 1, xf, yf - 1), n11 = Grad(xi + 1, yi + 1, xf - 1, yf - 1);
            float n = n00 + (n10 - n00) * u + (n01 - n00 + (n11 - n01 - n10 + n00) * u) * v;
            // Its own hashed gradients give values that differ from Unity's at the same point. The
            // result is clamped to 0..1, where Unity's can stray slightly outside.
            return Clamp01(0.5f + n * 0.7071f);
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

        private static float Grad(int x, int y, float dx, float dy)
        {
            uint h = (uint)(x * 374761393 + y * 668265263);
            h = (h ^ (h >> 13)) * 1274126177;
            double angle = (h ^ (h >> 16)) / (double)uint.MaxValue * 2 * Math.PI;
            return (float)(Math.Cos(angle) * dx + Math.Sin(angle) * dy);
        }
    }

    /// <summary>The engine's global random numbers: xorshift128 with a state that can be saved and restored.</summary>
    public static class Random
    {
        [Serializable]
        public struct State { internal uint s0, s1, s2, s3; }

        public static State state;

        static Random() => InitState(Environment.TickCount);

        public static void InitState(int seed)
        {
            uint s = (uint)seed;
            state.s0 = s;
            state.s1 = s = s * 1812433253u + 1;
            state.s2 = s = s * 1812433253u + 1;
            state.s3 = s * 1812433253u + 1;
        }

        private static uint Next()
        {
            uint t = state.s0 ^ (state.s0 << 11);
            state.s0 = state.s1; state.s1 = state.s2; state.s2 = state.s3;
            return state.s3 = state.s3 ^ (state.s3 >> 19) ^ t ^ (t >> 8);
        }

        public static float value => (Next() & 0x7FFFFF) / (float)0x7FFFFF;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = value * 2 * Math.PI, radius = Math.Sqrt(value);
                return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
            }
        }
    }

    /// <summary>
    /// Reads a placeholder bundle: one line per prefab, "Name: Component, Component", naming the
    /// game components that prefab carries. The prefabs are assets: no life cycle runs on them.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string[]> _lines = new();
        private readonly Dictionary<string, GameObject> _loaded = new();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            using var reader = new StreamReader(stream);
            for (string line; (line = reader.ReadLine()) != null;)
            {
                int colon = line.IndexOf(':');
                if (colon < 0) continue;
                bundle._lines[line.Substring(0, colon).Trim()] =
                    line.Substring(colon + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            }
            return bundle;
        }

        public T LoadAsset<T>(string assetName) where T : Object
        {
            if (_loaded.TryGetValue(assetName, out var prefab)) return prefab as T;
            if (!_lines.TryGetValue(assetName, out var components)) return null;
            prefab = _loaded[assetName] = new GameObject(assetName);
            foreach (var component in components)
                prefab.AddPrefabComponent(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                    .SelectMany(a => a.GetExportedTypes()).First(t => t.Name == component && typeof(Component).IsAssignableFrom(t)));
            return prefab as T;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null = 4, Vulkan = 21 }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The engine's scene namespace, which the plug-in imports; it calls none of its members.</summary>
    public static class SceneManager { }
}
