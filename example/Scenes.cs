// The engine's part for this viewer: the scenes and prefabs that the scripts expect, built in code
// and wired as the engine's serializer would. Art is blank named placeholders; a clip is a length.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Dorrotec.Control;
using Dorrotec.Controller;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public partial class Runner
    {
        /// <summary>
        /// SkipScene is given AR as its nextScene; PreviousSceneProvider stands on its own object.
        /// </summary>
        void Splash()
        {
            Add<SkipScene>(Make("Splash"), ("nextScene", "AR"));
            Make("PreviousScene").AddComponent<PreviousSceneProvider>();
        }

        /// <summary>
        /// Builds the image-target scene. The camera carries the controllers, four targets name
        /// their prefabs through Resources, and the buttons map names to controller calls. When the
        /// engine's scene load runs this builder, it wakes the new roots only after the builder
        /// returns, so every field set through Add is in place first.
        /// </summary>
        void AR()
        {
            var camera = Make("ARCamera");
            camera.AddComponent<Camera>();
            // Globe and Nature start hidden; the voiceover source is active.
            var (globe, nature, voiceover) = Stage();
            // One loading object, hidden at first, is shared by all four targets.
            var loading = Make("Loading", active: false);
            loading.AddComponent<ResetRotation>();
            loading.AddComponent<Rotation>();
            // Field names given to Add must match the script's fields exactly, or Add throws.
            // Title and Label are made through Make, so State can find them by name.
            var controller = Add<TargetController>(camera, ("nature", nature), ("voiceoverSource", voiceover), ("globe", globe),
                ("title", Make("Title").AddComponent<Text>()), ("label", Make("Label", active: false)));
            var zoom = Add<PinchZoom>(camera, ("targetForRotationX", globe.transform));
            // The AR scene passes its LoadAnimation object; the desktop scene passes null.
            AddNavigator(camera, Make("LoadAnimation", active: false));
            var time = camera.AddComponent<TimeController>();
            var portrait = Make("PortraitLayout", active: false);
            var landscape = Make("LandscapeLayout", active: false);
            // The two events switch which layout is active, which State reports as layout.
            Add<DeviceOrientationDetector>(camera,
                ("OnChangeToPortrait", Event(() => { portrait.SetActive(true); landscape.SetActive(false); })),
                ("OnChangeToLandscape", Event(() => { portrait.SetActive(false); landscape.SetActive(true); })));

            // The animal prefab carries a ModelAudio with a 3-second roar. The target itself
            // carries the narration and a savanna globe texture.
            Target<AnimalModel>("animal", Prefab("Animal", a => Add<ModelAudio>(a, ("roar", Clip("roar", 3)))), loading,
                Narration("animal"), ("GlobeTexture", new Texture { name = "savanna" }));
            Target<AirflowModel>("airflow", Prefab("Airflow"), loading, Narration("airflow"));
            // The volcano prefab's ToggleModel gets two stages as its children: Dormant shown and
            // Erupting hidden.
            Target<ToggleModelAllocator>("volcano", Prefab("Volcano", v => Add<ToggleModel>(v, ("models", Stages(v)))), loading, Narration("volcano"));
            // Uses the same allocator type as the volcano, but its ToggleModel is set by a
            // behaviour value instead of stage objects.
            Target<ToggleModelAllocator>("labels", Prefab("Labels", l => Add<ToggleModel>(l, ("behaviour", "label"))), loading, Narration("labels"));

            var pause = Make("Pause");
            // Registered so the toggle command can set it by name.
            toggles["pause"] = pause.AddComponent<Toggle>();
            pause.AddComponent<Image>().sprite = new Sprite { name = "running" };
            Make("PauseText", pause.transform).AddComponent<Text>().color = new Color(0.2f, 0.2f, 0.2f);
            // The inactive image is the sprite already on the Image. Switching the toggle pauses
            // or resumes through TimeController, which State shows as time=.
            Add<ToggleHandler>(pause, ("imageActive", new Sprite { name = "paused" }), ("imageInactive", pause.GetComponent<Image>().sprite),
                ("onTrue", Event(() => time.SetPaused(true))), ("onFalse", Event(() => time.SetPaused(false))));

            var menu = Make("Menu");
            // Moves Menu's local position towards (0, 300, 0) over half a second; State reports it
            // as tween.
            Add<DOTweenAnimation>(menu, ("endValue", new Vector3(0, 300, 0)), ("duration", 0.5f));
            var tween = menu.AddComponent<DoTweenToggle>();

            // A 1080 by 1920 canvas, a 1080 by 600 Panel and a 200-high Bar. PannelResizer gets
            // the bar and is told to set the height, and State prints the panel's size.
            var canvas = Rect("Canvas", null, 1080, 1920);
            Add<PannelResizer>(Rect("Panel", canvas, 1080, 600).gameObject, ("button", Rect("Bar", canvas, 1080, 200)), ("setHeight", true));

            var card = Make("InfoCard");
            var info = Make("Info");
            // Info stands at z = 6 with a collider; its two events show and hide InfoCard.
            info.transform.position = new Vector3(0, 0, 6);
            info.AddComponent<Collider>();
            Add<Interactible3D>(info, ("OnToggleOn", Event(() => card.SetActive(true))), ("OnToggleOff", Event(() => card.SetActive(false))));

            Button("main", controller.OnButton);
            Button("play", controller.PlayVoiceover);
            Button("stop", controller.StopVoiceover);
            // The ModelAudio is looked up when pressed, as the first active one. With none, the
            // press throws and the command answers with an error.
            Button("roar", () => UnityEngine.Object.FindObjectOfType<ModelAudio>().Roar());
            // Held buttons: the press starts rotating or zooming, and the release stops it.
            Button("left", () => controller.RotateY(-5), controller.StopRotation);
            Button("right", () => controller.RotateY(5), controller.StopRotation);
            Button("zoomin", () => zoom.StartZoom(10), zoom.StopZoom);
            Button("zoomout", () => zoom.StartZoom(-10), zoom.StopZoom);
            Button("menu", tween.PlayAnimation);
        }

        /// <summary>
        /// Builds the scene without image targets. Three models stand on a shelf from the start,
        /// and menu buttons choose among them. Rotation and zoom go through TransformControlButton
        /// hold buttons.
        /// </summary>
        void Desktop()
        {
            var camera = Make("Camera");
            camera.AddComponent<Camera>();
            var (globe, nature, voiceover) = Stage();
            var controller = Add<DesktopTargetController>(camera, ("nature", nature), ("voiceoverSource", voiceover), ("globe", globe));
            var zoom = camera.AddComponent<PinchZoom>();
            AddNavigator(camera, null);

            // Add returns the component, so the lion's GameObject is reached through it to add
            // ModelAudio.
            var lion = Add<AnimalModel>(Shelf("Lion", -2), Narration("animal"), ("GlobeTexture", new Texture { name = "savanna" }));
            Add<ModelAudio>(lion.gameObject, ("roar", Clip("roar", 3)));
            var wind = Add<AirflowModel>(Shelf("Wind", 0), Narration("airflow"));
            var volcano = Add<ToggleModelAllocator>(Shelf("Volcano", 2), Narration("volcano"));
            Add<ToggleModel>(volcano.gameObject, ("models", Stages(volcano.gameObject)));

            // A menu button's events: clear, set, then adopt the chosen model.
            Button("animal", () => { controller.ClearModel(); controller.SetModel(lion); controller.AdoptChild(lion.gameObject); });
            Button("airflow", () => { controller.ClearModel(); controller.SetAirFlowModel(wind); controller.AdoptChild(wind.gameObject); });
            Button("volcano", () => { controller.ClearModel(); controller.SetVolcanoModel(volcano); controller.AdoptChild(volcano.gameObject); });
            Button("main", controller.OnButton);
            Button("play", controller.PlayVoiceover);
            Button("stop", controller.StopVoiceover);
            // Bound to the lion's ModelAudio when the scene is built, not looked up when pressed
            // as in AR.
            Button("roar", lion.GetComponent<ModelAudio>().Roar);
            HoldButton("rotx", () => controller.RotateX(5));
            HoldButton("roty", () => controller.RotateY(5));
            HoldButton("zoomin", () => zoom.ZoomIn(10));
            HoldButton("zoomout", () => zoom.ZoomIn(-10));
        }

        (GameObject, GameObject, AudioSource) Stage()
        {
            // Globe at z = 2 with a collider and a MeshRenderer, whose first material's main
            // texture State reports as texture.
            var globe = Make("Globe", active: false);
            globe.transform.position = new Vector3(0, 0, 2);
            globe.AddComponent<MeshRenderer>();
            globe.AddComponent<Collider>();
            return (globe, Make("Nature", active: false), Make("Voiceover").AddComponent<AudioSource>());
        }

        /// <summary>
        /// Both scenes may go back. BackConfirmation is created active and carries
        /// Workaround_DisableOnStart.
        /// </summary>
        void AddNavigator(GameObject camera, GameObject loadAnimation)
        {
            var confirmation = Make("BackConfirmation");
            confirmation.AddComponent<Workaround_DisableOnStart>();
            Add<SceneNavigator>(camera, ("canGoBack", true), ("loadAnimation", loadAnimation), ("backConfirmation", confirmation));
        }

        /// <summary>
        /// An image target at z = 3. Its prefab is registered under Models/ plus the prefab's name,
        /// for example Models/Volcano. That path and the loading object are appended to the given
        /// fields as model and loading.
        /// </summary>
        void Target<T>(string name, GameObject prefab, GameObject loading, params (string, object)[] fields) where T : ModelAllocation
        {
            var target = Make(name);
            target.transform.position = new Vector3(0, 0, 3);
            Resources.Register("Models/" + prefab.name, prefab);
            Add<T>(target, fields.Append(("model", "Models/" + prefab.name)).Append(("loading", loading)).ToArray());
        }

        /// <summary>
        /// Desktop models stand at z = 8, spread along x: Lion at -2, Wind at 0, Volcano at 2.
        /// </summary>
        GameObject Shelf(string name, float x)
        {
            var model = Make(name);
            model.transform.position = new Vector3(x, 0, 8);
            return model;
        }

        /// <summary>
        /// The button's own pointer methods become the press and release, so hold steps frames
        /// while it is down and its OnButtonHold event wraps the action.
        /// </summary>
        void HoldButton(string name, UnityAction held)
        {
            var button = Add<TransformControlButton>(Make(name), ("OnButtonHold", Event(held)));
            Button(name, button.OnPointerDown, button.OnPointerUp);
        }

        /// <summary>
        /// A second registration under the same name replaces the first.
        /// </summary>
        void Button(string name, Action down, Action up = null) => buttons[name] = (down, up);

        /// <summary>
        /// Every object made here is recorded by name, so a later Make with the same name hides the
        /// earlier one from Get. Objects asked to be inactive are switched off before any script
        /// wakes.
        /// </summary>
        GameObject Make(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return objects[name] = go;
        }

        /// <summary>
        /// A RectTransform added through AddComponent replaces the Transform, so the size set here
        /// is the object's own. Canvas has no parent.
        /// </summary>
        RectTransform Rect(string name, RectTransform parent, float width, float height)
        {
            var rect = Make(name).AddComponent<RectTransform>();
            rect.SetParent(parent, false);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        /// <summary>
        /// Templates are not recorded by name, so Get and State never see them. fill adds the
        /// template's components.
        /// </summary>
        static GameObject Prefab(string name, Action<GameObject> fill = null)
        {
            var prefab = new GameObject(name);
            fill?.Invoke(prefab);
            return prefab;
        }

        /// <summary>
        /// Only the first stage, Dormant, starts active, and the list keeps this order.
        /// </summary>
        static List<GameObject> Stages(GameObject volcano) => new[] { "Dormant", "Erupting" }.Select((name, i) =>
        {
            var stage = new GameObject(name);
            stage.transform.SetParent(volcano.transform, false);
            stage.SetActive(i == 0);
            return stage;
        }).ToList();

        /// <summary>Sets a serialized field, private ones of base classes included.</summary>
        static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            // Each name is looked up from T through its base classes, because asking the derived
            // type does not return a private field of a base class. A name found nowhere ends the
            // walk on a null type, which throws. The values go in right after AddComponent, before
            // any Awake when the object is not yet live.
            var component = go.AddComponent<T>();
            foreach (var (field, value) in fields)
                for (var type = typeof(T); ; type = type.BaseType)
                    if (type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) is { } f)
                    {
                        f.SetValue(component, value);
                        break;
                    }
            return component;
        }

        /// <summary>
        /// A UnityEvent with one listener, for the scripts' serialized event fields.
        /// </summary>
        static UnityEvent Event(UnityAction call)
        {
            var e = new UnityEvent();
            e.AddListener(call);
            return e;
        }

        /// <summary>
        /// Sets the field named AudioClip to a 2-second clip, for example one named animal
        /// narration.
        /// </summary>
        static (string, object) Narration(string name) => ("AudioClip", Clip(name + " narration", 2));
        static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };
    }
}
