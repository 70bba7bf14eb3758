// The host's loop: typed commands become what the device, the AR camera and the UI would deliver,
// and after each the state that a user would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Dorrotec.Controller;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    public partial class Runner
    {
        /// <summary>
        /// Name to object of the current scene, filled by Make. A later object with the same name
        /// replaces the earlier entry, and Build empties the map before each scene is built.
        /// </summary>
        readonly Dictionary<string, GameObject> objects = new();
        /// <summary>
        /// Button name to its press and release actions. The release is null for plain buttons, so
        /// click and hold only run the press for them.
        /// </summary>
        readonly Dictionary<string, (Action down, Action up)> buttons = new();
        readonly Dictionary<string, Toggle> toggles = new();
        /// <summary>
        /// The target last reported by found, kept for lost. A found with an unknown name sets it
        /// to null, so a following lost does nothing.
        /// </summary>
        IModelAllocator found;

        /// <summary>
        /// Engine.Reset empties the world first, so every Runner starts with default input, time
        /// and settings. Each registered builder goes through Build, so name lookups never reach a
        /// previous scene's objects. A requested scene is built at the end of Engine.Step, hence
        /// the frames stepped before the first command.
        /// </summary>
        public Runner()
        {
            Engine.Reset();
            SceneManager.Register("Splash", () => Build(Splash));
            SceneManager.Register("AR", () => Build(AR));
            SceneManager.Register("Desktop", () => Build(Desktop));
            SceneManager.LoadScene("Splash");
            Frames(3);
        }

        /// <summary>
        /// Clearing first keeps the three maps to the scene being built.
        /// </summary>
        void Build(Action scene)
        {
            objects.Clear();
            buttons.Clear();
            toggles.Clear();
            scene();
        }

        /// <summary>An object of the current scene by name; null once it is destroyed.</summary>
        public GameObject Get(string name) => objects.TryGetValue(name, out var go) && go ? go : null;

        /// <summary>
        /// Runs one command and answers with State, or with one line naming what went wrong. Input
        /// commands go through Engine.Step, which sets the input inside a new frame, so each step's
        /// input lasts one frame. found, lost, click, toggle and ui act at once, between frames.
        /// </summary>
        public string Run(string line)
        {
            // An empty line leaves words empty, so words[0] throws and the catch below answers
            // with an error line.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string Arg(int i) => words.Length > i ? words[i] : "";
            // A missing argument is the empty string, which float.Parse rejects. The invariant
            // culture reads 1.5 with a decimal point on any machine.
            float Number(int i) => float.Parse(Arg(i), CultureInfo.InvariantCulture);
            // Looked up before the switch, among active objects only. Where none is active,
            // navigator is null, and go, back, restart and quit throw and become error lines.
            var navigator = Object.FindObjectOfType<SceneNavigator>();
            try
            {
                switch (words[0])
                {
                    case "found":
                        // The assignment runs before the null test, so an unknown or destroyed
                        // target also clears found. Activate is then called outside any frame.
                        if ((found = Get(Arg(1))?.GetComponent<IModelAllocator>()) == null) return "unknown target: " + Arg(1);
                        found.Activate();
                        break;
                    case "lost": found?.DropChild(); break;
                    case "click": return Press(Arg(1), 0) ?? State();
                    // Presses in one frame, steps N−1 more, then releases. N is truncated, so hold
                    // left 2.9 spans two frames, and 0 or less acts as click.
                    case "hold": return Press(Arg(1), (int)Number(2)) ?? State();
                    case "toggle":
                        if (!toggles.TryGetValue(Arg(1), out var toggle)) return "unknown toggle: " + Arg(1);
                        // Any word other than on, or none at all, switches the toggle off.
                        toggle.isOn = Arg(2) == "on";
                        break;
                    case "go": navigator.GoToScene(Arg(1)); break;
                    case "back": navigator.GoToPreviousScene(); break;
                    case "restart": navigator.RestartScene(); break;
                    case "quit": navigator.QuitGame(); break;
                    // Only escape is known; another key falls through to the unknown-command
                    // answer.
                    case "key" when Arg(1) == "escape": Engine.Step(() => Input.keyDown = KeyCode.Escape); break;
                    case "drag":
                        // Three frames: press at (100, 100), hold at the offset point, then
                        // release. For example, drag 50 -20 holds at (150, 80).
                        var from = new Vector3(100, 100, 0);
                        Engine.Step(() => (Input.mousePosition, Input.mouseHeld) = (from, true));
                        Engine.Step(() => (Input.mousePosition, Input.mouseHeld) = (from + new Vector3(Number(1), Number(2), 0), true));
                        Engine.Step(() => Input.mouseReleased = true);
                        break;
                    case "swipe":
                        // One finger; the device's simulated mouse follows it.
                        var start = new Vector3(100, 100, 0);
                        // Two frames with one touch each, first at (100, 100) and then at the
                        // offset point. The mouse position moves to match each touch.
                        foreach (var at in new[] { start, start + new Vector3(Number(1), Number(2), 0) })
                            Engine.Step(() => (Input.touches, Input.mousePosition) = (new[] { new Touch { position = at } }, at));
                        break;
                    case "pinch":
                        // One frame with two touches. Before the move they are 200 pixels apart
                        // (440 to 640). The right one moves by d, so pinch 50 leaves them 250
                        // apart and pinch -50 leaves them 150 apart.
                        var d = Number(1);
                        Engine.Step(() => Input.touches = new[]
                        {
                            new Touch { position = new Vector2(440, 960) },
                            new Touch { position = new Vector2(640 + d, 960), deltaPosition = new Vector2(d, 0) },
                        });
                        break;
                    case "scroll": Engine.Step(() => Input.mouseScrollDelta = new Vector2(0, Number(1))); break;
                    case "tap": Engine.Step(() => (Input.mousePosition, Input.mouseReleased) = (new Vector3(Number(1), Number(2), 0), true)); break;
                    // Sets the flag with no frame. It stays until changed or until a new Runner
                    // resets the engine.
                    case "ui": EventSystem.current.pointerOverUI = Arg(1) == "on"; break;
                    // Any other orientation word is an unknown command. One frame is stepped so
                    // scripts can see the change.
                    case "orient" when Arg(1) is "portrait" or "landscape":
                        Screen.orientation = Arg(1) == "portrait" ? ScreenOrientation.Portrait : ScreenOrientation.LandscapeLeft;
                        Engine.Step();
                        break;
                    case "frames": Frames((int)Number(1)); break;
                    case "state": break;
                    default: return "unknown command: " + line.Trim();
                }
            }
            catch (Exception e)
            {
                // Any throw, from parsing or from a script called directly, becomes one answer
                // line, so the input loop keeps going.
                return "error: " + e.Message;
            }
            return State();
        }

        /// <summary>Pressed as the event system does, at the start of a frame; released after the last.</summary>
        string Press(string name, int frames)
        {
            // Returns null when the press went through, so the caller answers with State instead.
            if (!buttons.TryGetValue(name, out var button)) return "unknown button: " + name;
            // With frames, the press runs inside the first frame. With none, press and release
            // both happen between frames.
            if (frames > 0)
            {
                Engine.Step(button.down);
                Frames(frames - 1);
            }
            else button.down();
            button.up?.Invoke();
            return null;
        }

        void Frames(int count)
        {
            // A count of zero or less steps nothing.
            for (var i = 0; i < count; i++) Engine.Step();
        }

        public string State()
        {
            var ar = Object.FindObjectOfType<TargetController>();
            var desktop = Object.FindObjectOfType<DesktopTargetController>();
            // Only active objects are found. When both controllers exist, the AR controller's
            // model wins.
            var model = ar ? ar.adoptedModel : desktop ? desktop.adoptedModel : null;
            var t = model ? model.transform : null;
            // Names of the model's active direct children joined by +, for example Dormant for the
            // volcano before its stage changes. No active child gives an empty string, which V
            // prints as -.
            var parts = t == null ? null : string.Join("+", Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name));
            // The cast gives null unless a RectTransform took the Transform's place, and then
            // panel prints -.
            var panel = Get("Panel")?.transform as RectTransform;
            // One line of space-separated key=value pairs. A missing or destroyed object prints -
            // rather than dropping its key.
            return $"scene={SceneManager.GetActiveScene().name} model={Name(model)} shown={(model ? Shown(model) : "-")} parts={V(parts)} " +
                   $"parent={Name(t?.parent)} pos={V(t?.position)} rot={V(t?.rotation.eulerAngles)} scale={V(t?.localScale)} " +
                   $"zoom={Name(Object.FindObjectOfType<PinchZoom>()?.target)} globe={Shown(Get("Globe"))} " +
                   $"texture={Name(Get("Globe")?.GetComponent<MeshRenderer>().materials[0].GetTexture("_MainTex"))} " +
                   $"nature={Name(Get("Nature")?.transform.parent)} label={Shown(Get("Label"))} title={V(Get("Title")?.GetComponent<Text>().text)} " +
                   $"time={Time.timeScale} voiceover={Playing(Get("Voiceover"))} sound={Playing(model)} loading={Shown(Get("Loading"))} " +
                   $"confirm={Shown(Get("BackConfirmation"))} layout={(Get("LandscapeLayout") is { activeSelf: true } ? "landscape" : Get("PortraitLayout") is { activeSelf: true } ? "portrait" : "-")} " +
                   $"tween={V(Get("Menu")?.transform.localPosition)} panel={(panel ? $"{panel.rect.width}x{panel.rect.height}" : "-")} " +
                   $"card={Shown(Get("InfoCard"))} quit={(Application.quitRequested ? "yes" : "no")}";
        }

        /// <summary>
        /// Prints - for null and for text that is empty.
        /// </summary>
        static string V(object value) => value?.ToString() is { Length: > 0 } text ? text : "-";
        static string Name(Object o) => o ? o.name : "-";
        /// <summary>
        /// on only when the object and all its parents are active; off when it exists but is
        /// hidden.
        /// </summary>
        static string Shown(GameObject go) => go ? go.activeInHierarchy ? "on" : "off" : "-";
        /// <summary>
        /// Checks the first AudioSource on the object or its children, so sound= reports the
        /// model's own source.
        /// </summary>
        static string Playing(GameObject go) => go ? go.GetComponentInChildren<AudioSource>() is { isPlaying: true } ? "on" : "off" : "-";
    }
}
