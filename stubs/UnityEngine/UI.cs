// A plain stand-in for the Unity engine, not Unity itself: the UI components, event system and scene
// manager that the scripts use. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Button : Component
    {
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>No UI is drawn, so the pointer is never over a UI object.</summary>
    public class EventSystem : Component
    {
        public static EventSystem current;

        public EventSystem() => current = this;

        public bool IsPointerOverGameObject() => false;

        public bool IsPointerOverGameObject(int pointerId) => false;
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
        /// <summary>Builds a scene's objects from its name; the host sets it, as scenes are not written here.</summary>
        public static Action<string> build;
        internal static Scene active;
        internal static string pending;

        public static Scene GetActiveScene() => active;

        /// <summary>As in Unity, the scene loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}
