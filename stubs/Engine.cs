// Stand-in for the Unity engine's objects, components, scene loading and frame loop, with a text
// screen in place of the renderer. Engine is the host's side: the example builds scenes and runs
// frames through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object {
        public virtual string name { get; set; }

        // False when null or destroyed.
        public static implicit operator bool(Object o) => o switch {
            GameObject g => !g.destroyed,
            Component c => !c.gameObject.destroyed,
            _ => o is not null
        };

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Instantiate(original, position, rotation, null);

        /// <summary>
        /// Copies each component with a shallow MemberwiseClone, so a copy shares its original's
        /// lists and other reference fields and keeps references into the original's objects. Unity
        /// instead copies serialized values and points references inside the copied hierarchy at
        /// the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) {
            var copy = original.Clone(parent);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj) {
            if (obj) Engine.doomed.Add(obj);
        }

        public static T FindFirstObjectByType<T>() where T : Object =>
            Engine.Live().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public bool activeSelf { get; private set; } = true;
        // Host: a prefab is an asset outside the scene, with its children.
        public bool isPrefab;
        public Transform transform { get; }

        public GameObject(string name, Transform parent = null) {
            this.name = name;
            transform = AddComponent<Transform>();
            transform.SetParent(parent);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => transform.parent == null ? !isPrefab : transform.parent.gameObject.inScene;

        /// <summary>
        /// Only sets the flag; unlike Unity, no OnEnable or OnDisable is called.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Calls no Awake or OnEnable, unlike Unity, which calls Awake at once on an active object;
        /// scripts here first run at their Start in Engine.Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        internal GameObject Clone(Transform parent) {
            var copy = new GameObject(name, parent) { activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localAngle = transform.localAngle;
            foreach (var c in components.Skip(1)) {
                var cc = c.Copy();
                cc.gameObject = copy;
                copy.components.Add(cc);
            }
            foreach (var child in transform.children) child.gameObject.Clone(copy.transform);
            return copy;
        }

        internal void Kill() {
            destroyed = true;
            Engine.objects.Remove(this);
            foreach (var child in transform.children.ToList()) child.gameObject.Kill();
            transform.SetParent(null);
        }
    }

    public class Component : Object {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal Component Copy() {
            var c = (Component)MemberwiseClone();
            c.started = false;
            return c;
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class SpriteRenderer : Component {
        public Color color = new Color(1, 1, 1, 1);
    }

    // Only turns about z: a child's world position follows its parent's position and z rotation.
    public class Transform : Component {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal float localAngle;

        internal void SetParent(Transform p) {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        float angle => localAngle + (parent?.angle ?? 0);

        public Vector3 position {
            get => parent == null ? localPosition : parent.position + Turn(localPosition, parent.angle);
            set => localPosition = parent == null ? value : Turn(value - parent.position, -parent.angle);
        }

        public Quaternion rotation {
            get => Quaternion.Euler(0, 0, angle);
            set => localAngle = value.angle - (parent?.angle ?? 0);
        }

        static Vector3 Turn(Vector3 v, float degrees) {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static string sceneToLoad;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static bool quit;

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.inScene && g.activeInHierarchy);

        // Every scene object goes, then the scene registered under that name is built.
        public static void Load(string scene) {
            foreach (var g in objects) g.destroyed = true;
            objects.Clear();
            scenes[scene]();
        }

        public static void Frame() {
            // A fixed 1/60 s times timeScale, unlike Unity's measured frame time, so timeScale 0
            // gives a deltaTime of 0.
            Time.deltaTime = Time.timeScale / 60f;
            var behaviours = objects.Where(g => g.inScene).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(Runs)) {
                if (!b.started) {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (var b in behaviours) {
                if (b.started && Runs(b)) Call(b, "Update");
            }
            foreach (var g in doomed) g.Kill();
            doomed.Clear();
            Input.EndFrame();
            if (sceneToLoad != null) {
                Load(sceneToLoad);
                sceneToLoad = null;
            }
        }

        static bool Runs(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        // An exception in a script is logged and the frame goes on, as in the engine.
        static void Call(MonoBehaviour b, string method) {
            try {
                // Only parameterless Start and Update are called, while Unity also calls Awake,
                // OnEnable, LateUpdate and others.
                b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(b, null);
            }
            catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        // One character a 32-unit cell: '#' opaque over '+' part transparent over '.' transparent;
        // then the texts and slider values.
        public static string Screen() {
            const string marks = ".+#";
            var cells = new Dictionary<(int x, int y), char>();
            var live = Live().ToList();
            foreach (var sr in live.SelectMany(g => g.components).OfType<SpriteRenderer>()) {
                var p = sr.transform.position;
                var at = ((int)Math.Floor(p.x / 32), (int)Math.Floor(p.y / 32));
                char mark = marks[sr.color.a >= 1 ? 2 : sr.color.a > 0 ? 1 : 0];
                if (!cells.TryGetValue(at, out char old) || marks.IndexOf(old) < marks.IndexOf(mark)) cells[at] = mark;
            }
            var text = new StringBuilder();
            if (cells.Count > 0) {
                int x0 = cells.Keys.Min(c => c.x), x1 = cells.Keys.Max(c => c.x);
                int y0 = cells.Keys.Min(c => c.y), y1 = cells.Keys.Max(c => c.y);
                for (int y = y1; y >= y0; y--) {
                    var row = new StringBuilder();
                    for (int x = x0; x <= x1; x++) row.Append(cells.TryGetValue((x, y), out char m) ? m : ' ');
                    text.AppendLine(row.ToString().TrimEnd());
                }
            }
            foreach (var c in live.SelectMany(g => g.components)) {
                string shown = c switch {
                    TMPro.TMP_Text t => t.text,
                    TMPro.TMP_InputField f => f.text,
                    UI.Slider s => s.value.ToString(),
                    _ => null
                };
                if (shown != null) text.AppendLine(c.name + ": " + shown);
            }
            return text.ToString().TrimEnd();
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
