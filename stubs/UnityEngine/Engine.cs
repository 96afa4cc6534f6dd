// The driving surface of the engine stand-in, for player/ and the tests: it does Unity's part of
// registering and loading scenes, stepping frames, passing game time and feeding input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Game time a frame takes, in milliseconds.
        /// </summary>
        public const int FrameMilliseconds = 20;

        /// <summary>
        /// Where PlayerPrefs.Save writes, in the working directory.
        /// </summary>
        public static string PrefsFile = "PlayerPrefs.txt";

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static long frame, time;
        internal static bool building, fireDown, fireUp, quit;
        internal static KeyCode? keyDown;
        internal static int pendingScene = -1;

        /// <summary>
        /// Set by Application.Quit.
        /// </summary>
        public static bool Quit { get { return quit; } }

        /// <summary>
        /// Every object of the scene with its path, depth first.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, GameObject>> Objects()
        {
            return roots.ToList().SelectMany(root => Paths("", root));
        }

        private static IEnumerable<KeyValuePair<string, GameObject>> Paths(string parent, GameObject gameObject)
        {
            string path = parent + "/" + gameObject.name;
            return new[] { new KeyValuePair<string, GameObject>(path, gameObject) }
                .Concat(gameObject.transform.children.SelectMany(child => Paths(path, child.gameObject)));
        }

        public static void Register(int buildIndex, Action builder)
        {
            builders[buildIndex] = builder;
        }

        /// <summary>
        /// The current scene's objects go, with their coroutines; the builder of that index makes
        /// the new one, which is then woken and started. A load after Application.Quit runs again.
        /// </summary>
        public static void Load(int buildIndex)
        {
            pendingScene = -1;
            quit = false;
            coroutines.Clear();
            roots.Clear();
            building = true;
            builders[buildIndex]();
            building = false;
            foreach (GameObject root in roots.ToList())
                root.Wake();
            Console.WriteLine("scene " + buildIndex + " loaded");
            StartBehaviours();
        }

        /// <summary>
        /// Makes the objects of a "/"-separated path that are not there yet, below parent or from the
        /// scene's roots, and adds the components to the last one.
        /// </summary>
        public static GameObject Add(string path, params Type[] components)
        {
            return Add(null, path, components);
        }

        public static GameObject Add(GameObject parent, string path, params Type[] components)
        {
            Transform at = parent == null ? null : parent.transform;
            foreach (string part in path.Trim('/').Split('/'))
                at = Transform.FindPath(at == null ? roots.Select(r => r.transform) : at.children, part)
                    ?? new GameObject(part, at, parent == null || parent.inScene).transform;
            foreach (Type type in components)
                at.gameObject.AddComponent(type);
            return at.gameObject;
        }

        /// <summary>
        /// A prefab: an asset outside the scene, whose own behaviours never run.
        /// </summary>
        public static GameObject Asset(string name, params Type[] components)
        {
            GameObject asset = new GameObject(name, null, false);
            foreach (Type type in components)
                asset.AddComponent(type);
            return asset;
        }

        /// <summary>
        /// Sets a [SerializeField] field, as Unity's serialisation does.
        /// </summary>
        public static void Serialize(Component component, string field, object value)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }

        /// <summary>
        /// One frame: Start for behaviours not yet started, Update for the active ones, then the
        /// coroutines that are due, then a pending scene load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            time += FrameMilliseconds;
            StartBehaviours();
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.started && behaviour.gameObject.activeInHierarchy)
                    behaviour.Call("Update");
            foreach (Coroutine coroutine in coroutines.ToList())
                if (coroutine.Ready && !coroutine.Step())
                    coroutines.Remove(coroutine);
            if (pendingScene >= 0)
                Load(pendingScene);
        }

        /// <summary>
        /// Seconds of game time pass, frame by frame.
        /// </summary>
        public static void Wait(float seconds)
        {
            for (long end = time + (long)Math.Round(seconds * 1000.0); time < end && !quit; )
                Frame();
        }

        /// <summary>
        /// The key is down in the next frame, which runs at once.
        /// </summary>
        public static void Key(KeyCode key)
        {
            keyDown = key;
            Frame();
            keyDown = null;
        }

        /// <summary>
        /// Fire1 (a touch) goes down or up in the next frame, which runs at once.
        /// </summary>
        public static void Touch(bool down)
        {
            fireDown = down;
            fireUp = !down;
            Frame();
            fireDown = fireUp = false;
        }

        /// <summary>
        /// Forgets PlayerPrefs in memory, so the next read takes them from PrefsFile, as a new start
        /// of the program does.
        /// </summary>
        public static void ReloadPrefs()
        {
            PlayerPrefs.Forget();
        }

        private static void StartBehaviours()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.awoken && !behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Objects().SelectMany(o => o.Value.components.OfType<MonoBehaviour>()).ToList();
        }
    }
}
