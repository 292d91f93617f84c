// Stand-in for the rest of UnityEngine that the scripts call (time, input, random, logging,
// PlayerPrefs, Application, Screen, Resources, renderers and materials, Animator, AudioSource,
// Camera, RectTransform, attributes); not the real engine. Nothing is drawn and no sound is output.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive); }

        /// <summary>
        /// NextDouble stays below 1, so the maximum is never returned. Unity's float Range can
        /// return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public enum SystemLanguage
    {
        Chinese,
        ChineseSimplified,
        ChineseTraditional,
        English,
        Unknown
    }

    public static class Application
    {
        /// <summary>The running program's own folder.</summary>
        public static string persistentDataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>From the process's culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                string name = culture.Name;
                if (culture.TwoLetterISOLanguageName == "en") return SystemLanguage.English;
                if (culture.TwoLetterISOLanguageName != "zh") return SystemLanguage.Unknown;
                if (name == "zh") return SystemLanguage.Chinese;
                return name.Contains("Hant") || name.EndsWith("TW") || name.EndsWith("HK") || name.EndsWith("MO")
                    ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920. Unity reports the height of the actual screen or window in pixels.
        /// </summary>
        public static int height { get { return 1920; } }
    }

    /// <summary>Answers with what the host registered at a path, else null.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                go.isAsset = true;
                Engine.scene.Remove(go);
            }
            assets[path] = asset;
        }

        public static Object Load(string path) { return assets.TryGetValue(path, out Object asset) ? asset : null; }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private bool owned;

        internal override void Cloned() { owned = false; }

        /// <summary>The first read gives this renderer its own copy, named "name (Instance)".</summary>
        public Material material
        {
            get
            {
                if (!owned && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    owned = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                owned = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    /// <summary>Plays nothing.</summary>
    public class Animator : Behaviour
    {
        public void SetInteger(string name, int value) { }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// isPlaying stays true until Pause, since no clip plays or ends. In Unity it turns false
        /// when the clip finishes, and it stays false when no clip is assigned.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.cameras.Find(c => c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera"); }
        }
    }

    public class RectTransform : Component
    {
        public Rect rect;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>The device: logs each call, vibrates nothing.</summary>
    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate()"); }
    }

    /// <summary>The Android side: each call is logged with class, method and arguments; Call&lt;T&gt;
    /// answers default(T), and nothing calls back by itself.</summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Log(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            Log(methodName, args);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }

        public T GetStatic<T>(string fieldName)
        {
            // A static field of object type gives a new logging instance named class.field, and
            // any other type gives default(T). Unity reads the actual Java field.
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(T);
        }

        public void Dispose() { }

        private void Log(string methodName, object[] args) { Debug.Log("Android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
