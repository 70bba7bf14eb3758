// Stand-in for the Unity engine, not Unity itself: time, input, screen, settings, assets, camera,
// physics and audio. What a device would deliver is state that the host sets for a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    /// <summary>Each frame lasts step seconds of real time; scaled time runs at timeScale.</summary>
    public static class Time
    {
        public const float step = 0.1f;
        public static float timeScale = 1;
        public static int frameCount { get; private set; }
        internal static double scaled, real;
        /// <summary>
        /// Every frame here lasts a fixed 0.1 seconds, so deltaTime is 0.1 times timeScale, unlike
        /// Unity, where it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => step * timeScale;
        public static float realtimeSinceStartup => (float)real;

        internal static void Advance()
        {
            frameCount++;
            real = frameCount * (double)step;
            scaled += step * (double)timeScale;
        }

        internal static void Reset()
        {
            timeScale = 1;
            frameCount = 0;
            scaled = real = 0;
        }
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting => false;
    }

    public class WaitForSeconds : YieldInstruction
    {
        readonly double until;
        public WaitForSeconds(float seconds) => until = Time.scaled + seconds;
        internal override bool keepWaiting => Time.scaled < until - 1e-6;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        readonly double until;
        public WaitForSecondsRealtime(float seconds) => until = Time.real + seconds;
        internal override bool keepWaiting => Time.real < until - 1e-6;
    }

    public class AsyncOperation : YieldInstruction
    {
        readonly int frame = Time.frameCount;
        public bool isDone => Time.frameCount > frame;
        internal override bool keepWaiting => !isDone;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>Prefabs that the host registered by path; a load is done the next frame.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new();

        public static void Register(string path, GameObject prefab)
        {
            foreach (var g in prefab.Tree()) Engine.objects.Remove(g);
            prefabs[path] = prefab;
        }

        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = prefabs.GetValueOrDefault(path) };
        /// <summary>
        /// Does nothing and returns nothing in this stub, unlike Unity, which unloads unreferenced
        /// assets and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        public static bool mouseHeld, mouseReleased;
        public static KeyCode keyDown;
        public static Touch[] touches;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Only button 0 ever reads as held or released here, unlike Unity, which also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseReleased;
        public static bool GetKeyDown(KeyCode key) => key == keyDown;

        internal static void Reset()
        {
            mouseScrollDelta = default;
            mouseHeld = mouseReleased = false;
            keyDown = KeyCode.None;
            touches = Array.Empty<Touch>();
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static ScreenOrientation orientation;
        public static bool fullScreen = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Application
    {
        public static bool quitRequested;
        /// <summary>
        /// Only raises a flag for the host to read, unlike Unity, whose built player closes.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the run, unlike Unity, which keeps them on the
        /// device between runs.
        /// </summary>
        internal static readonly Dictionary<string, string> strings = new();
        public static string GetString(string key) => strings.GetValueOrDefault(key, "");
        public static void SetString(string key, string value) => strings[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new();
        public void SetTexture(string property, Texture texture) => textures[property] = texture;
        public Texture GetTexture(string property) => textures.GetValueOrDefault(property);
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = { new Material() };
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays its clip for the clip's length in real time, as the engine's audio does.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        double played, since;
        bool running, paused;
        double elapsed => played + (running ? Time.real - since : 0);
        public bool isPlaying => running && clip != null && elapsed < clip.length - 1e-6;

        public void Play()
        {
            (played, since, running, paused) = (0, Time.real, true, false);
        }

        public void Pause()
        {
            if (isPlaying) (played, running, paused) = (elapsed, false, true);
        }

        public void UnPause()
        {
            if (paused) (since, running, paused) = (Time.real, true, false);
        }

        public void Stop()
        {
            (played, running, paused) = (0, false, false);
        }
    }

    /// <summary>A plain pinhole with a vertical field of view; Camera.main is the first active one.</summary>
    public class Camera : Component
    {
        public float fieldOfView = 60;
        /// <summary>
        /// Takes the first active camera whatever its tag, unlike Unity, which looks for the
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        public Ray ScreenPointToRay(Vector3 point)
        {
            float half = Screen.height / 2f, slope = MathF.Tan(fieldOfView * MathF.PI / 360) / half;
            var direction = new Vector3((point.x - Screen.width / 2f) * slope, (point.y - half) * slope, 1);
            return new Ray { origin = transform.position, direction = (transform.rotation * direction).normalized };
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    /// <summary>A plain sphere about its object's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest active collider that the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                var toCentre = c.transform.position - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                float miss = Vector3.Dot(toCentre, toCentre) - along * along;
                if (miss > c.radius * c.radius) continue;
                float distance = along - MathF.Sqrt(c.radius * c.radius - miss);
                if (distance < 0 || distance > maxDistance || hit.collider != null && distance >= hit.distance) continue;
                hit = new RaycastHit { collider = c, distance = distance };
            }
            return hit.collider != null;
        }
    }
}
