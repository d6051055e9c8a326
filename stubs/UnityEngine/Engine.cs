// A plain stand-in for the Unity engine, not the engine. Engine is the stand-in's own: the
// members that the host (example/ and the tests) needs to register scenes, run frames, feed
// input and list live objects; the engine's frame loop, scene loads and collisions live here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The screen, in pixels, and how many of them a world unit takes.</summary>
        public const int ScreenWidth = 800, ScreenHeight = 600, PixelsPerUnit = 32;

        /// <summary>Live objects, in creation order; prefabs are not among them.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string scene;
        public static double time;
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Invocation> invocations = new List<Invocation>();
        internal static string nextScene;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static HashSet<(Collider2D, Collider2D)> overlaps = new HashSet<(Collider2D, Collider2D)>();

        internal class Invocation
        {
            public MonoBehaviour behaviour;
            public string method;
            public double due;
            public float repeatRate;
        }

        /// <summary>build makes the scene's objects; they are awoken once it returns.</summary>
        public static void Register(string name, Action build) => scenes[name] = build;

        /// <summary>Takes the object and its children out of the scene, as a prefab.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (var child in prefab.transform.children) MakePrefab(child.gameObject);
        }

        /// <summary>Starts afresh: every object is destroyed, kept ones too, then the scene loads.</summary>
        public static void Start(string firstScene)
        {
            objects.ToList().ForEach(Kill);
            objects.Clear();
            doomed.Clear();
            invocations.Clear();
            overlaps.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Input.mousePosition = new Vector3();
            time = 0;
            Application.isPlaying = true;
            Load(firstScene);
        }

        public static void Press(KeyCode key) { Input.held.Add(key); Input.down.Add(key); }
        public static void Release(KeyCode key) => Input.held.Remove(key);
        public static void SetMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        /// <summary>The button counts as pressed in the next frame.</summary>
        public static void Click(int button) => Input.mouseDown[button] = true;

        /// <summary>Runs one frame of 1/30 s of game time.</summary>
        public static void Frame()
        {
            time += Time.deltaTime;
            var behaviours = Behaviours(objects.ToList());
            foreach (var b in behaviours.Where(b => !b.started && !b.destroyed)) {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in behaviours.Where(b => !b.destroyed)) Send(b, "Update");
            foreach (var call in invocations.ToList()) {
                if (call.behaviour.destroyed) {
                    invocations.Remove(call);
                } else if (time >= call.due - 1e-4) {
                    if (call.repeatRate > 0) call.due += call.repeatRate; else invocations.Remove(call);
                    Send(call.behaviour, call.method);
                }
            }
            foreach (var source in objects.SelectMany(o => o.components.OfType<AudioSource>())) source.Advance(Time.deltaTime);
            Collide();
            Input.down.Clear();
            Input.mouseDown[0] = Input.mouseDown[1] = false;
            EndFrame();
        }

        static void EndFrame()
        {
            foreach (var o in doomed.ToList()) Kill(o);
            doomed.Clear();
            if (nextScene != null) Load(nextScene);
        }

        // Objects not kept are destroyed; the scene is built and awoken, and objects that
        // destroy themselves in Awake are gone before its first Start.
        static void Load(string name)
        {
            nextScene = null;
            objects.Where(o => !o.kept).ToList().ForEach(Kill);
            scene = name;
            int first = objects.Count;
            scenes[name]();
            foreach (var b in Behaviours(objects.Skip(first).ToList())) Awake(b);
            EndFrame();
        }

        static List<MonoBehaviour> Behaviours(List<GameObject> from) =>
            from.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        internal static void Awake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken) return;
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }

        static void Kill(GameObject o)
        {
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            objects.Remove(o);
            foreach (var child in o.transform.children) Kill(child.gameObject);
        }

        // Calls the named method of the behaviour, private ones too, with the argument where it
        // takes one.
        static void Send(MonoBehaviour behaviour, string method, object argument = null)
        {
            var m = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }

        // Two live colliders that begin to overlap each get OnCollisionEnter2D, or
        // OnTriggerEnter2D where either is a trigger.
        static void Collide()
        {
            var colliders = objects.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    var gap = a.transform.position - b.transform.position;
                    gap.z = 0;
                    if (gap.magnitude < a.radius + b.radius) now.Add((a, b));
                }
            }
            foreach (var (a, b) in now.Except(overlaps).ToList()) {
                foreach (var (self, other) in new[] { (a, b), (b, a) }) {
                    foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                        if (a.isTrigger || b.isTrigger) {
                            Send(behaviour, "OnTriggerEnter2D", other);
                        } else {
                            Send(behaviour, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                        }
                    }
                }
            }
            overlaps = now;
        }
    }
}
