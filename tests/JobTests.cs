using System.Linq;
using Dorrotec.Controller;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one world, as the engine is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, through the example's scenes and commands, then the rules the
/// jobs rest on.
/// </summary>
public class JobTests
{
    readonly Runner app = new();

    /// <summary>Runs commands split by "; " and finds each key=value in the last state line.</summary>
    void Check(string commands, string expected)
    {
        // ToList runs every command in order before Last picks the final answer; Last straight
        // over a Select on an array can call the selector for the last element only, so the
        // earlier commands would never run.
        var state = commands.Split("; ").Select(app.Run).ToList().Last();
        // Padding both sides with spaces makes a pair match only whole, so time=1 does not pass on
        // a state holding time=10 or xtime=1.
        foreach (var pair in expected.Split(' ')) Assert.Contains(" " + pair + " ", " " + state + " ");
    }

    /// <summary>
    /// Found, then two frames to finish the load, then lost: the adopted state the next test
    /// describes.
    /// </summary>
    const string Adopted = "found animal; frames 2; lost";

    [Fact]
    public void TargetFoundLoadsTheModelUnderItsTarget()
    {
        Check("found animal", "model=animal loading=on title=animal globe=off texture=savanna");
        Check("frames 1", "model=Animal parent=animal nature=Animal loading=off");
        var nature = app.Get("Nature").transform;
        Assert.Equal("(0, 0, 0) (0, 0, 0) (0.5, 0.5, 0.5) True",
            $"{nature.localPosition} {nature.localRotation.eulerAngles} {nature.localScale} {nature.gameObject.activeInHierarchy}");
        var animal = Object.FindObjectOfType<TargetController>().adoptedModel;
        Check("found airflow; frames 1", "model=Airflow parent=airflow title=airflow nature=-");
        Assert.True(animal == null);
    }

    [Fact]
    public void TargetLostAdoptsTheModelInFrontOfTheCamera()
    {
        Check(Adopted, "model=Animal parent=ARCamera pos=(0, -0.5, 2) rot=(0, 180, 0) zoom=Animal");
        Check("found airflow; frames 1; lost", "model=Airflow parent=ARCamera pos=(0, -0.35, 2) rot=(0, 180, 0)");
    }

    [Fact]
    public void MainButtonSwapsGlobeAndAnimal()
    {
        Check(Adopted + "; click main", "globe=on shown=off zoom=Globe");
        Check("click main", "globe=off shown=on zoom=Animal");
    }

    [Fact]
    public void MainButtonActsByModelKind()
    {
        Check("found airflow; frames 1; lost; click main", "time=0");
        Check("click main", "time=1");
        Check("found volcano; frames 1; lost; click main", "parts=Erupting");
        Check("click main", "parts=Dormant");
        Check("found labels; frames 1; lost; click main", "label=on");
        Check("click main", "label=off");
    }

    [Fact]
    public void MainButtonDoesNothingWhileLoading() => Check("found animal; click main", "globe=off loading=on");

    [Fact]
    public void HoldTurnsTheZoomTargetAboutWorldYEveryFrame()
    {
        // Each held frame turns 5 degrees: three frames right take 180 to 195, and two left bring
        // it back to 185.
        Check(Adopted + "; hold right 3", "rot=(0, 195, 0)");
        Check("hold left 2", "rot=(0, 185, 0)");
        Check("click main; hold right 2", "zoom=Globe");
        // The expected world rotation is a 10-degree world-Y turn (two frames at 5) applied before
        // (-90, 30, 0), so the turn is about world Y and not the globe's own axis.
        Assert.Equal($"{(Quaternion.Euler(0, 10, 0) * Quaternion.Euler(-90, 30, 0)).eulerAngles}", $"{app.Get("Globe").transform.rotation.eulerAngles}");
    }

    [Fact]
    public void NarrationPausesTheModelSoundUntilTheClipEnds()
    {
        Check(Adopted + "; click roar", "sound=on voiceover=off");
        Check("click play", "voiceover=on sound=off");
        // 25 frames are 2.5 seconds of real time at the stub's 0.1-second step, which is enough
        // here for the clip to end and the model sound to come back.
        Check("frames 25", "voiceover=off sound=on");
        Check("click play; click play", "voiceover=off");
        Check("click play; click stop", "voiceover=off sound=on");
    }

    [Fact]
    public void TouchAndMouseSpinAndScaleTheTarget()
    {
        // A 30-pixel drag turns 180 to 150; a 20-pixel pinch adds 0.1 to the scale; a scroll of 1
        // adds 1; and two held zoom-out frames take 0.05 each, so 2.1 drops to 2.
        Check(Adopted + "; drag 30 0", "rot=(0, 150, 0)");
        Check("pinch 20", "scale=(1.1, 1.1, 1.1)");
        Check("scroll 1", "scale=(2.1, 2.1, 2.1)");
        Check("hold zoomout 2", "scale=(2, 2, 2)");
    }

    [Fact]
    public void ZoomStepThatWouldCrossALimitIsDropped()
    {
        // From scale 1 the first scroll reaches 2, and the second, which would reach 3, is
        // dropped; going down, 1 is kept because the next step to 0 would cross the lower limit.
        Check(Adopted + "; scroll 1; scroll 1", "scale=(2, 2, 2)");
        Check("scroll -1; scroll -1", "scale=(1, 1, 1)");
    }

    [Fact]
    public void InputOverUiDoesNothing() => Check(Adopted + "; ui on; drag 30 0; swipe 30 0; scroll 1", "rot=(0, 180, 0) scale=(1, 1, 1)");

    [Fact]
    public void DragTurnsTheGlobeAboutItsZWhenShown()
    {
        Check(Adopted + "; click main; drag 30 0", "rot=(0, 180, 0)");
        // A 30-pixel drag turns the shown globe -30 degrees about its own Z, applied after its
        // (-90, 30, 0) rotation, while the animal stays at 180.
        Assert.Equal($"{(Quaternion.Euler(-90, 30, 0) * Quaternion.Euler(0, 0, -30)).eulerAngles}", $"{app.Get("Globe").transform.rotation.eulerAngles}");
    }

    [Fact]
    public void LostWhileLoadingAdoptsNothing()
    {
        Check("found animal; lost; frames 2", "model=- loading=off");
        Assert.Empty(Object.FindObjectsOfType<ModelAudio>());
    }

    [Fact]
    public void NothingIsAdoptedWhileTheSceneChanges() => Check("found animal; frames 1; go Desktop; lost", "parent=animal");

    [Fact]
    public void SceneNavigationLoadsGoesBackRestartsAndQuits()
    {
        Check("state", "scene=AR confirm=off");
        Check("key escape", "confirm=on");
        app.Run("go Desktop");
        // The load animation is already shown before any frame passes; the scene itself changes on
        // the next frame.
        Assert.True(app.Get("LoadAnimation").activeSelf);
        Check("frames 1", "scene=Desktop");
        Check("frames 1; back; frames 1", "scene=AR quit=no");
        Check("found animal; frames 1; restart; frames 1", "scene=AR model=-");
        Assert.Single(Object.FindObjectsOfType<PreviousSceneProvider>());
        Check("quit", "quit=yes");
    }

    [Fact]
    public void BackWithNoPreviousSceneQuits() => Check("back", "scene=AR quit=yes");

    [Fact]
    public void PreviousSceneProviderIsOneStack()
    {
        Check("go Splash; frames 3", "scene=AR");
        var provider = Assert.Single(Object.FindObjectsOfType<PreviousSceneProvider>());
        provider.PreviousScene = "AR";
        provider.PreviousScene = "Desktop";
        // Each read pops: the last value set comes first, and an empty stack gives null.
        Assert.Equal(new[] { "Desktop", "AR", null }, new[] { provider.PreviousScene, provider.PreviousScene, provider.PreviousScene });
    }

    [Fact]
    public void DesktopViewerActsOnTheChosenModel()
    {
        Check("go Desktop; frames 2; click animal", "model=Lion parent=Camera pos=(0, -0.5, 2) rot=(0, 180, 0) scale=(0.5, 0.5, 0.5) zoom=Lion");
        Check("hold rotx 3", "rot=(15, 180, 0)");
        Check("hold roty 2", "rot=(15, 190, 0)");
        Check("click main", "globe=on shown=off");
        Check("click main; click play", "globe=off shown=on voiceover=on");
        Check("click roar; click play; click stop", "voiceover=off sound=on");
        Check("click airflow; click main", "model=Wind time=0");
        Check("click volcano; click main", "model=Volcano parts=Erupting");
    }

    [Fact]
    public void OrientationChangeRaisesItsEventOnce()
    {
        var raised = 0;
        Object.FindObjectOfType<DeviceOrientationDetector>().OnChangeToLandscape.AddListener(() => raised++);
        Check("state", "layout=portrait");
        Check("orient landscape; orient landscape", "layout=landscape");
        Assert.Equal(1, raised);
        Check("orient portrait", "layout=portrait");
    }

    [Fact]
    public void TapOnTheObjectFlipsIt()
    {
        // 540, 960 is the centre of the stub's 1080 by 1920 screen, so the ray runs straight along
        // the camera's forward and hits the object; a tap at 100, 100 leaves it as it is.
        Check("tap 540 960", "card=off");
        Check("tap 540 960", "card=on");
        Check("tap 100 100", "card=on");
    }

    [Fact]
    public void TapWhoseNearestHitIsAnotherColliderDoesNothing() => Check(Adopted + "; click main; tap 540 960", "globe=on card=on");

    [Fact]
    public void PauseToggleSetsTimeAndSwapsLook()
    {
        var pause = app.Get("Pause");
        Check("toggle pause on", "time=0");
        Assert.Equal(("paused", Color.white), (pause.GetComponent<Image>().sprite.name, pause.GetComponentInChildren<Text>().color));
        Check("toggle pause off", "time=1");
        Assert.Equal(("running", new Color(0.2f, 0.2f, 0.2f)), (pause.GetComponent<Image>().sprite.name, pause.GetComponentInChildren<Text>().color));
    }

    /// <summary>
    /// 1080 is the screen width, and 1720 is the 1920 height less 200.
    /// </summary>
    [Fact]
    public void PanelTakesItsParentsSizeLessTheButtons() => Check("state", "panel=1080x1720");

    [Fact]
    public void TweenTogglePlaysForwardThenBackward()
    {
        Check("click menu; frames 5", "tween=(0, 300, 0)");
        Check("click menu; frames 5", "tween=(0, 0, 0)");
    }

    [Fact]
    public void SmallBehaviours()
    {
        // The stub starts vSyncCount at 1, so reading 2 shows that the scene set it.
        Assert.Equal(2, QualitySettings.vSyncCount);
        var spinner = app.Get("Loading").transform;
        Check("found animal", "loading=on");
        Assert.Equal(10, spinner.rotation.eulerAngles.z, 3);
        Check("toggle pause on; frames 1", "loading=off time=0");
        // The spinner still gains 10 degrees in a frame with time paused, and it reads 10 again
        // once airflow starts loading.
        Assert.Equal(20, spinner.rotation.eulerAngles.z, 3);
        Check("found airflow", "loading=on");
        Assert.Equal(10, spinner.rotation.eulerAngles.z, 3);
    }
}
