// Stand-in for the Unity engine: time, input, application, preferences, logging, audio, cameras, animation and renderers.
// Not Unity's code. No renderer, audio device or animation player is rebuilt: those types hold what is set on them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's global services. Time's values have internal setters and cannot be changed
    /// from outside this assembly. PlayerPrefs reads its tab-separated file on first use after its
    /// path is set, and rewrites the file on Save.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
        public static float timeScale = 1f;
    }

    public enum KeyCode { C, I, S, T, Space, Delete }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    // platform, dataPath, persistentDataPath, bundleIdentifier and companyName are the host's settings.
    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Game_Data");
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string bundleIdentifier = "";
        public static string companyName = "";

        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.quit = true;
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        // No renderer here: the file is a blank 1x1 placeholder image.
        public static void CaptureScreenshot(string filename, int superSize)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filename)));
            File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
            Console.WriteLine("Screenshot: " + filename);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
        public static bool fullScreen;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// Draws nothing, while Unity draws the line in the scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    // Kept in a file, so progress survives a restart: Save and Application.Quit write it. A missing key reads 0, 0 or "".
    public static class PlayerPrefs
    {
        static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, object> prefs;

        public static string path { get { return file; } set { file = value; prefs = null; } }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (!File.Exists(file)) return prefs;
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] p = line.Split('\t');
                    if (p.Length != 3) continue;
                    prefs[p[1]] = p[0] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                        : p[0] == "float" ? (object)float.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
                }
                return prefs;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void DeleteAll() { Prefs.Clear(); }

        public static void Save()
        {
            File.WriteAllLines(file, Prefs.Select(p => (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t" + p.Key + "\t"
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public void Play() { }
        public void PlayOneShot(AudioClip oneShot) { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public struct AnimatorClipInfo { }

    // No clip plays: the animator keeps the parameters that the scripts set.
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
        /// <summary>
        /// A trigger stays true because no state machine consumes it, while Unity resets a trigger
        /// once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        /// <summary>
        /// Always gives an empty array, since no clip ever plays.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Material material;
        public float widthMultiplier;
        public int numPositions;
        public Gradient colorGradient;
        public bool useWorldSpace;
        public Vector3[] positions = new Vector3[2];
        /// <summary>
        /// The array stays at two entries whatever numPositions says, unlike Unity, which sizes the
        /// positions by it.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new shader for any name, while Unity gives null for a name it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color;
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// The property name is ignored and every call sets the one color field, unlike Unity,
        /// which keeps each named property separately.
        /// </summary>
        public void SetColor(string propertyName, Color value) { color = value; }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys;
        public GradientAlphaKey[] alphaKeys;
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
    }
}
