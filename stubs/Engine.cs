// Stand-in for Unity's engine loop, not Unity itself: scenes, frames, messages, Destroy, Instantiate
// and 2D contacts, as far as src/ relies on them. The start and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // One frame advances real time by step; FixedUpdate and physics run once per fixedStep of scaled time.
        public const float step = 1f / 60, fixedStep = 0.02f;
        // The build settings: scene i is built by buildSettings[i].
        public static readonly List<Action> buildSettings = new List<Action>();
        public static int scene { get; private set; } = -1;
        public static bool quit;
        public static readonly HashSet<KeyCode> held = Input.held;
        internal static int next = -1;
        static List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> dying = new List<GameObject>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double fixedTime;
        static bool building;

        // The objects of the running scene that are not destroyed, active or not.
        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.gone);

        internal static void Add(GameObject g)
        {
            g.inScene = true;
            objects.Add(g);
        }

        // Takes an object with its children out of the scene: a prefab, which never runs.
        public static GameObject Prefab(GameObject g)
        {
            foreach (var x in Tree(g))
            {
                x.inScene = false;
                objects.Remove(x);
            }
            return g;
        }

        // Sets a field as Unity's loader would, [SerializeField] private ones included.
        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        // Ends the running scene as a load does, then builds scene i.
        public static void Load(int i)
        {
            dying.AddRange(objects.Where(g => g.transform.parent is null));
            Flush();
            objects = new List<GameObject>();
            scene = i;
            building = true;
            buildSettings[i]();
            building = false;
            // Only OnEnable goes out after a load, and this stub never sends Awake, which Unity
            // sends to each script before its OnEnable.
            foreach (var g in objects.Where(g => g.transform.parent is null && g.activeInHierarchy).ToList())
            {
                Enable(g, "OnEnable");
            }
        }

        public static void Frame(string typed = "")
        {
            Input.inputString = typed;
            Time.unscaledDeltaTime = step;
            float dt = step * Time.timeScale;
            Time.time += dt;
            for (fixedTime += dt; fixedTime >= fixedStep - 1e-6; fixedTime -= fixedStep)
            {
                Time.deltaTime = fixedStep;
                Pass("FixedUpdate");
                Physics();
            }
            Time.deltaTime = dt;
            Pass("Update");
            Input.inputString = "";
            Flush();
            if (next >= 0)
            {
                int i = next;
                next = -1;
                Load(i);
            }
        }

        // Starts what has not started, then sends the message, newest objects first.
        static void Pass(string message)
        {
            // Newest objects get each message first, a fixed order where Unity, without execution
            // order settings, promises none.
            var live = objects.Where(Live).Reverse().ToList();
            foreach (var c in live.SelectMany(g => g.parts).Where(c => !c.started).ToList())
            {
                c.started = true;
                Call(c, "Start");
            }
            foreach (var g in live.Where(Live))
            {
                Send(g, message);
            }
        }

        static bool Live(GameObject g) => !g.gone && g.activeInHierarchy;

        static void Send(GameObject g, string message, object arg = null)
        {
            foreach (var c in g.parts.ToList())
            {
                Call(c, message, arg);
            }
        }

        static void Call(Component c, string message, object arg = null)
        {
            var key = (c.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(c, arg is null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the loop goes on.
                Console.Error.WriteLine(e.InnerException);
            }
        }

        // g and its descendants that are active, g itself whatever its own flag.
        static IEnumerable<GameObject> Lit(GameObject g) =>
            g.transform.children.Where(t => t.gameObject.active).SelectMany(t => Lit(t.gameObject)).Prepend(g).ToList();

        static IEnumerable<GameObject> Tree(GameObject g) =>
            g.transform.children.SelectMany(t => Tree(t.gameObject)).Prepend(g).ToList();

        static void Enable(GameObject g, string message)
        {
            foreach (var x in Lit(g))
            {
                x.woke |= message == "OnEnable";
                Send(x, message);
            }
        }

        internal static void SetActive(GameObject g, bool value)
        {
            bool was = g.activeInHierarchy;
            g.active = value;
            if (!building && g.inScene && !g.gone && was != g.activeInHierarchy)
            {
                Enable(g, value ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Destroy(GameObject g)
        {
            if (!g.gone && !dying.Contains(g))
            {
                dying.Add(g);
            }
        }

        // End of frame: destroyed objects get OnDisable and OnDestroy, then are gone; their contacts end.
        static void Flush()
        {
            while (dying.Count > 0)
            {
                var batch = dying.Where(g => !g.gone).SelectMany(Tree).Distinct().ToList();
                dying.Clear();
                foreach (var g in batch.Where(Live).ToList())
                {
                    Send(g, "OnDisable");
                }
                foreach (var g in batch.Where(g => g.woke))
                {
                    Send(g, "OnDestroy");
                }
                foreach (var g in batch)
                {
                    g.gone = true;
                    g.transform.parent = null;
                }
            }
            objects.RemoveAll(g => g.gone);
            Contacts(contacts.Where(p => Live(p.Item1.gameObject) && Live(p.Item2.gameObject)).ToHashSet(), false);
        }

        // Copies an object with its children and components; the copy joins the running scene.
        internal static GameObject Copy(GameObject original, Transform parent, Vector3? position)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Clone(original, map);
            copy.name += "(Clone)";
            foreach (var (from, to) in map.Select(p => (p.Key as Component, p.Value as Component)).Where(p => p.Item1 is not null))
            {
                for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        {
                            // A field that is neither an object from the copied tree nor an array
                            // or generic list keeps the same reference. A plain serializable class
                            // instance is therefore shared by the original and the copy, whereas
                            // Unity copies such a field by value.
                            f.SetValue(to, Map(f.GetValue(from), map));
                        }
                    }
                }
            }
            copy.transform.parent = parent;
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }
            if (copy.activeInHierarchy)
            {
                Enable(copy, "OnEnable");
            }
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<object, object> map)
        {
            var g = new GameObject(original.name) { tag = original.tag, active = original.active };
            map[original] = g;
            map[original.transform] = g.transform;
            foreach (var c in original.parts.Where(c => c is not Transform))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.go = g;
                g.parts.Add(n);
                map[c] = n;
            }
            foreach (var t in original.transform.children)
            {
                Clone(t.gameObject, map).transform.parent = g.transform;
            }
            return g;
        }

        // References into the copied hierarchy point at the copy; arrays and lists are new copies.
        static object Map(object value, Dictionary<object, object> map)
        {
            if (value is Array a)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++)
                {
                    n.SetValue(Map(a.GetValue(i), map), i);
                }
                return n;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(value.GetType());
                foreach (var x in list)
                {
                    n.Add(Map(x, map));
                }
                return n;
            }
            return value is not null && map.TryGetValue(value, out var copy) ? copy : value;
        }

        // One physics step: bodies move by their velocity, then contacts begin, stay and end.
        static void Physics()
        {
            var live = objects.Where(Live).ToList();
            foreach (var g in live)
            {
                var rb = g.GetComponent<Rigidbody2D>();
                if (rb is not null)
                {
                    // Bodies move only by their velocity: unlike a default Unity Rigidbody2D,
                    // there is no gravity or mass, and overlapping solid colliders are not pushed
                    // apart.
                    g.transform.position += (Vector3)(rb.velocity * fixedStep);
                }
            }
            var cols = live.Select(g => g.GetComponent<Collider2D>()).Where(c => c is not null).ToList();
            var bodies = cols.Select(Body).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (!ReferenceEquals(bodies[i], bodies[j]) && Overlap(cols[i].transform, cols[j].transform))
                    {
                        now.Add((cols[i], cols[j]));
                    }
                }
            }
            Contacts(now, true);
        }

        // The Rigidbody2D of the collider's object or of its nearest parent that has one.
        static Rigidbody2D Body(Collider2D c)
        {
            for (var t = c.transform; t is not null; t = t.parent)
            {
                var rb = t.GetComponent<Rigidbody2D>();
                if (rb is not null)
                {
                    return rb;
                }
            }
            return null;
        }

        /// <summary>
        /// Each box is centered on its object's position, takes its world scale as its size, and
        /// ignores rotation, unlike Unity's BoxCollider2D, which has its own size and offset. With
        /// scales of 1, centers exactly 1.0 apart do not touch.
        /// </summary>
        static bool Overlap(Transform a, Transform b)
        {
            Vector3 pa = a.position, pb = b.position, sa = a.lossyScale, sb = b.lossyScale;
            return Math.Abs(pa.x - pb.x) < (Math.Abs(sa.x) + Math.Abs(sb.x)) / 2
                && Math.Abs(pa.y - pb.y) < (Math.Abs(sa.y) + Math.Abs(sb.y)) / 2;
        }

        static void Contacts(HashSet<(Collider2D, Collider2D)> now, bool stay)
        {
            var before = contacts;
            contacts = now;
            foreach (var p in now)
            {
                if (!before.Contains(p) || stay)
                {
                    Touch(p, before.Contains(p) ? "Stay" : "Enter");
                }
            }
            foreach (var p in before.Where(p => !now.Contains(p)))
            {
                Touch(p, "Exit");
            }
        }

        // Both solid: OnCollision*2D to both objects; a trigger on either side: OnTrigger*2D.
        static void Touch((Collider2D a, Collider2D b) p, string phase)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            foreach (var (self, other) in new[] { (p.a, p.b), (p.b, p.a) })
            {
                if (Live(self.gameObject))
                {
                    // The Collision2D here holds only the other gameObject; Unity's also carries
                    // contacts, velocities and colliders.
                    Send(self.gameObject, trigger ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D",
                        trigger ? other : new Collision2D { gameObject = other.gameObject });
                }
            }
        }
    }
}
