// A plain stand-in for the Unity engine, not the engine itself: maths, colours, input, logging,
// preferences, resources, audio and animation, with only the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy);
            if (distance <= maxDistanceDelta || distance == 0) return target;
            return new Vector2(current.x + dx / distance * maxDistanceDelta, current.y + dy / distance * maxDistanceDelta);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1, 0, 0, 1);

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>From min up to, but not including, max; min when the range is empty.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Only the exception's type name and message are printed here, while Unity's LogException
        /// logs the whole exception, stack trace included.
        /// </summary>
        public static void LogException(Exception exception) => Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Gives the machine name here, while Unity gives the device's model.
        /// </summary>
        public static string deviceModel => Environment.MachineName;
    }

    public enum KeyCode { Return }

    public static class Input
    {
        /// <summary>True in the frame after the example pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.IsDown(key);
    }

    /// <summary>Preferences kept in memory for the life of the program.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : string.Empty;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Does nothing here, while Unity's Save writes the preferences to disk.
        /// </summary>
        public static void Save() { }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    /// <summary>Loads Resources/&lt;path&gt;.* beside the program: .xml and .txt as TextAsset, .png as Sprite.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) return null;
            foreach (string found in Directory.GetFiles(dir, Path.GetFileName(file) + ".*").OrderBy(f => f))
            {
                string ext = Path.GetExtension(found).ToLowerInvariant();
                if ((ext == ".xml" || ext == ".txt") && type.IsAssignableFrom(typeof(TextAsset)))
                    return new TextAsset { name = path, text = File.ReadAllText(found) };
                if (ext == ".png" && type.IsAssignableFrom(typeof(Sprite)))
                    return new Sprite { name = path };
            }
            return null;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool playOnAwake = true;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here until Stop, since nothing ever ends a clip, while in Unity it
        /// turns false once a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;

        void Awake()
        {
            if (playOnAwake) Play();
        }
    }

    /// <summary>Remembers the triggers and flags set on it, for the screen.</summary>
    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        /// <summary>
        /// A trigger stays set here until SetBool clears it, while Unity's Animator resets a
        /// trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => flags[name] = true;
        public void SetBool(string name, bool value) => flags[name] = value;
    }
}
