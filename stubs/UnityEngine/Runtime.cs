// Stand-in for the Unity engine's runtime services (UnityEngine, UnityEngine.SceneManagement):
// time, screen, application, saved preferences, logging, resources, pointer input, the camera and
// scene loading. Values that the player would supply come from EngineHost.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 1f / 30;
        public static float time;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        internal static List<string> openedUrls = new List<string>();

        /// <summary>The game runs as a phone player.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return EngineHost.systemLanguage; } }
        public static string identifier = "com.example.numbers";

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            EngineHost.Log("url: " + url);
        }

        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(EngineHost.BuildScenes[index]); }
    }

    /// <summary>Saved preferences, kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Log("log: " + message); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// Text from the files of Resources/ beside the game; prefabs the host registered (unknown: null);
        /// art, sounds and fonts as blank placeholders named after the path's last part.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string leaf = path.Substring(path.LastIndexOf('/') + 1);
            Type t = typeof(T);
            if (t == typeof(Sprite)) return (T)(Object)new Sprite { name = leaf, texture = new Texture2D(128, 128) { name = leaf } };
            if (t == typeof(Texture) || t == typeof(Texture2D)) return (T)(Object)new Texture2D(128, 128) { name = leaf };
            if (t == typeof(AudioClip)) return (T)(Object)new AudioClip { name = leaf };
            if (t == typeof(Font)) return (T)(Object)new Font { name = leaf };
            if (t == typeof(Transform)) { GameObject p = EngineHost.Prefab(path); return p == null ? null : (T)(Object)p.transform; }
            return Load(path) as T;
        }

        public static Object Load(string path)
        {
            GameObject prefab = EngineHost.Prefab(path);
            if (prefab != null) return prefab;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string leaf = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, leaf + ".*"))
                return new TextAsset { name = leaf, text = File.ReadAllText(file) };
            return null;
        }
    }

    /// <summary>The pointer, as the host sets it frame by frame; button 0 is the only one.</summary>
    public static class Input
    {
        internal static bool held, down, up;
        public static Vector3 mousePosition;
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    /// <summary>The main camera: screen points are world points.</summary>
    public class Camera : Behaviour
    {
        static readonly Camera mainCamera = new Camera();
        public static Camera main { get { return mainCamera; } }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string active = string.Empty;

        /// <summary>The switch happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(EngineHost.BuildScenes[sceneBuildIndex]); }
        public static Scene GetActiveScene() { return new Scene { name = active }; }
    }
}
