// Stand-in for the Unity engine, not Unity itself: events, UI, scenes and the event system.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    /// <summary>Setting isOn to a new value raises onValueChanged, as a click would.</summary>
    public class Toggle : Component
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>Loads a scene that the host registered by name, at the end of the frame.</summary>
    public static class SceneManager
    {
        internal static readonly Dictionary<string, System.Action> scenes = new();
        internal static string next;
        internal static Scene active;
        public static void Register(string name, System.Action build) => scenes[name] = build;
        public static void LoadScene(string name) => next = name;
        public static void LoadSceneAsync(string name) => next = name;
        public static Scene GetActiveScene() => active;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new();
        /// <summary>The host's word that the pointer in play is over UI: a touch's finger while one is
        /// down, else the mouse (pointer -1).</summary>
        public bool pointerOverUI;
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        public bool IsPointerOverGameObject(int pointerId) =>
            pointerOverUI && (pointerId == -1 ? Input.touchCount == 0 : System.Array.Exists(Input.touches, t => t.fingerId == pointerId));
    }
}
