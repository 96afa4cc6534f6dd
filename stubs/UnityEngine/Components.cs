// Stand-in for Unity's plain components, assets and value types: only the members the game's
// scripts call. No rendering, physics, animation or sound device: each keeps its state, and a
// sound prints its name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Collider : Component
    {
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public class Animator : Component
    {
        public float speed { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        private Material[] slots = new Material[1];

        public Material material
        {
            get { return slots[0]; }
            set { slots[0] = value; }
        }

        /// <summary>
        /// A copy of the material slots on get, as in Unity.
        /// </summary>
        public Material[] materials
        {
            get { return (Material[])slots.Clone(); }
            set { slots = (Material[])value.Clone(); }
        }

        internal override Component Clone()
        {
            Renderer copy = (Renderer)base.Clone();
            copy.slots = materials;
            return copy;
        }
    }

    /// <summary>
    /// The sound device's stand-in: a one-shot prints the clip's name, and the music its start and
    /// stop, each after the object's name.
    /// </summary>
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine(gameObject.name + ": play");
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine(gameObject.name + ": stop");
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine(gameObject.name + ": " + clip.name);
        }
    }

    /// <summary>
    /// The art and sounds are not shipped: each path gives one blank placeholder named by it.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object, new()
        {
            string key = typeof(T).Name + ":" + path;
            if (!loaded.ContainsKey(key))
                loaded[key] = new T { name = path };
            return (T)loaded[key];
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public static readonly Vector3 forward = new Vector3(0f, 0f, 1f);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString()
        {
            return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
        }
    }

    /// <summary>
    /// Kept as its Euler angles: the game turns only about the z axis.
    /// </summary>
    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion(0f);

        internal Quaternion(float z)
        {
            eulerAngles = new Vector3(0f, 0f, z);
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion(z);
        }

        public Vector3 eulerAngles { get; private set; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public static readonly Color white = new Color(1f, 1f, 1f);

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        public override string ToString()
        {
            return string.Format("RGB({0:0}, {1:0}, {2:0})", r * 255, g * 255, b * 255);
        }
    }

    public static class Mathf
    {
        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }

        public static float Ceil(float f)
        {
            return (float)Math.Ceiling(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// From min to max, max excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public enum KeyCode
    {
        Escape,
        Menu
    }

    public enum SystemLanguage
    {
        English,
        French,
        Spanish
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keyDown == key;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttonName == "Fire1" && Engine.fireDown;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return buttonName == "Fire1" && Engine.fireUp;
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.quit = true;
        }
    }

    /// <summary>
    /// Integer preferences, written by Save to Engine.PrefsFile and read back at the next start.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (System.IO.File.Exists(Engine.PrefsFile))
                        foreach (string line in System.IO.File.ReadAllLines(Engine.PrefsFile))
                            values[line.Split('=')[0]] = int.Parse(line.Split('=')[1]);
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.ContainsKey(key) ? Values[key] : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Values)
                lines.Add(pair.Key + "=" + pair.Value);
            System.IO.File.WriteAllLines(Engine.PrefsFile, lines);
        }

        internal static void Forget()
        {
            values = null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene of that build index replaces the current one at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
        }
    }
}
