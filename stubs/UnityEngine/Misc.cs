// A plain stand-in for the Unity engine, not Unity itself: time, randomness, logging, input that the
// host sets for each frame, an animator, audio that only records what played, saved preferences and
// the Inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        internal static float frameTime;
        internal static bool inFixedStep;

        /// <summary>The fixed step inside FixedUpdate; elsewhere the frame's time scaled by timeScale.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameTime * timeScale;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>The maximum is exclusive.</summary>
        public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        public int fingerId;
    }

    /// <summary>The host sets these for each frame; the mouse is the left button only.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static bool anyKeyDown, simulateMouseWithTouches;
        public static bool mouseDown, mouseHeld, mouseUp;
        public static Vector3 mousePosition;

        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Nothing is heard: the clips played are kept for the host to show.</summary>
    public class AudioSource : Component
    {
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    /// <summary>Kept in a small file of key=value lines, so progress stays between runs.</summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TowerDefence", "PlayerPrefs.txt");

        private static Dictionary<string, int> Load() =>
            File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();

        public static int GetInt(string key) => Load().TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> all = Load();
            all[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
