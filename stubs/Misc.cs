// Stand-in for the Unity engine: the log, the application, resources, saved preferences, scene loading,
// sound, gizmos and the editor's attributes. What would leave the program (a web page, quitting, another
// scene) is printed instead.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }
        public static void Quit() { Console.WriteLine("Application.Quit"); }
    }

    public static class Resources
    {
        /// <summary>What the host gives under each path.</summary>
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            return assets.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
    }

    /// <summary>Kept in memory for the life of the program.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public class AudioClip : Object { }

    /// <summary>Plays nothing; it records the names of the clips it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public readonly List<string> played = new List<string>();
        public AudioClip clip;
        public float time;
        public void Play() { played.Add(clip?.name); }

        public void Stop() { }

        public void PlayOneShot(AudioClip oneShot) { played.Add(oneShot?.name); }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspector : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scenes asked for, in order.</summary>
        public static readonly List<string> loaded = new List<string>();

        public static void LoadScene(string sceneName)
        {
            loaded.Add(sceneName);
            Console.WriteLine("SceneManager.LoadScene " + sceneName);
        }
    }
}
