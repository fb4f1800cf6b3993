// Stand-in for Unity's API (UnityEngine), not Unity itself: only the members that src/ calls, written
// from how src/ calls them. No rendering and no sound; the frame loop is in Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;
        // Set at the end of the frame in which Destroy was called; from then on the object == null.
        internal bool gone;
        internal virtual bool Gone => gone;

        public static bool operator ==(Object a, Object b) => a is null || a.Gone ? b is null || b.Gone : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects can be destroyed here: a component throws InvalidCastException, while
        /// Unity's Destroy removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);
        /// <summary>
        /// The rotation argument is ignored, unlike in Unity.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Copy(original, null, position);
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Copy(original, parent, null);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true, inScene, woke;
        internal readonly List<Component> parts = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => this.tag == tag;
        public void SetActive(bool value) => Engine.SetActive(this, value);
        public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => parts.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { go = this };
            parts.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool started;
        internal override bool Gone => go.Gone;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    // A child keeps its local position and so follows its parent.
    public class Transform : Component
    {
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => up;
            // localPosition is kept, so the world position jumps to the new parent's position plus
            // it; Unity's parent setter keeps the world position instead.
            set
            {
                up?.children.Remove(this);
                up = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Parent rotation and scale are ignored: a child's world position is its parent's plus
            // localPosition, while Unity also scales and rotates that offset.
            get => up is null ? localPosition : up.position + localPosition;
            set => localPosition = up is null ? value : value - up.position;
        }

        public Vector3 lossyScale
        {
            get
            {
                var s = up is null ? new Vector3(1, 1, 1) : up.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;

        public void Normalize()
        {
            float m = MathF.Sqrt(x * x + y * y);
            this = m > 1e-5f ? new Vector2(x / m, y / m) : zero;
        }

        public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
        public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
        public static Color blue => new Color(0, 0, 1);
        public static Color white => new Color(1, 1, 1);
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        // The upper bound is excluded for ints.
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { A, D, S, W, UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, Backspace, Escape }

    public static class Input
    {
        // Held keys and the characters typed this frame, set by Engine.Frame.
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static string inputString { get; internal set; } = "";
        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>
        /// The result is exactly -1, 0 or 1 at once, as with Unity's GetAxisRaw; Unity's GetAxis,
        /// with default input settings, eases toward these values over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow)
            : Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);

        static float Axis(KeyCode key, KeyCode arrow) => GetKey(key) || GetKey(arrow) ? 1 : 0;
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public Vector2 position => transform.position;
    }

    // Every collider is a box of 1 by 1 times its object's world scale.
    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    // A blank placeholder: there is no sound.
    public class AudioClip : Object { }

    // Records that it plays; there is no sound device.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool playOnAwake = true, loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, while Unity clears it once a clip that does not loop
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
