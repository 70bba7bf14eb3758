/*
 * Tracks which model is current and routes one button, rotation holds and narration to it. Each
 * Set method records the model, its narration clip and a type tag, and resets time scale to 1.
 * OnButton branches on that tag: it swaps globe and model for an animal, pauses or resumes game
 * time for a timed model, or calls the model's ToggleModel for a toggle model. AdoptChild moves a
 * model in front of the main camera and points PinchZoom at it. ClearModel stops narration and
 * destroys that model.
 */
using System.Collections;
using Dorrotec.Controller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top kontroler, zpracovava udalosti o aktualnim cili a rozesila pokyny pro
/// prehravani, rotaci apod. 
/// </summary>
public class TargetController : MonoBehaviour
{
    public GameObject nature;
    /// <summary>
    /// Set only by the Set methods and checked by Voiceover, whereas adoptedModel is also replaced
    /// by AdoptChild.
    /// </summary>
    private GameObject model;

    [SerializeField] private AudioSource voiceoverSource;
    [SerializeField] private GameObject globe;
    [SerializeField] private Text title;
    public GameObject label;

    private TimeController timeController;
    private AudioSource modelAudio;
    private AudioClip audioClip;
    /// <summary>
    /// While true, OnButton ignores presses; this class never sets it.
    /// </summary>
    public bool loading;

    private enum ModelType
    {
        animal,
        timed,
        toggle,
        label
    }

    private ModelType modelType;
    public GameObject adoptedModel;

    /// <summary>
    /// Handle kept for StopRotation; each RotateY call overwrites it.
    /// </summary>
    private Coroutine rotate;

    private void Start()
    {
        timeController = FindObjectOfType<TimeController>();
    }

    public void SetModel(AnimalModel model)
    {
        // A timed model may have left time scale at 0 through OnButton.
        Time.timeScale = 1;
        this.model = model.gameObject;
        modelType = ModelType.animal;

        adoptedModel = model.gameObject;
        globe.GetComponentInChildren<MeshRenderer>().materials[0].SetTexture("_MainTex", model.GlobeTexture);
        globe.SetActive(false);
        // Each new animal gets nature reset to its local origin at half scale.
        nature.SetActive(true);
        nature.transform.localPosition = Vector3.zero;
        nature.transform.rotation = Quaternion.identity;
        nature.transform.localScale = new Vector3(.5f, .5f, .5f);

        audioClip = model.AudioClip;
        if (title != null)
            title.text = model.name;
    }

    public void SetAirFlowModel(AirflowModel model)
    {
        Time.timeScale = 1;
        adoptedModel = model.gameObject;
        this.model = model.gameObject;
        modelType = ModelType.timed;
        if (globe != null)
            globe.gameObject.SetActive(false);
        audioClip = model.AudioClip;
        if (title != null)
            title.text = model.name;
    }

    public void SetVolcanoModel(ToggleModelAllocator model)
    {
        Time.timeScale = 1;
        adoptedModel = model.gameObject;
        this.model = model.gameObject;
        modelType = ModelType.toggle;
        if (globe != null)
            globe.gameObject.SetActive(false);
        audioClip = model.AudioClip;
        if (title != null)
            title.text = model.name;
    }

    public void AdoptChild(GameObject model)
    {
        if (model == null)
            return;
        var nav = FindObjectOfType<SceneNavigator>();
        if (nav == null) return;
        if (nav.IsChanging)
            return;
        
        adoptedModel = model;

        model.transform.SetParent(transform, true);
        
        // Example: a timed model sits 2 units ahead of the camera and 0.35 below it; other types
        // sit 0.5 below.
        var height = modelType == ModelType.timed ? .35f :
                     modelType == ModelType.animal ? .5f : .5f;
        model.transform.position = Camera.main.transform.position +
                                   Camera.main.transform.forward * 2 -
                                   Camera.main.transform.up * height;
        model.transform.rotation = Camera.main.transform.rotation;
        // After copying the camera rotation the model faces away from the viewer, so a half turn
        // about Y shows its front.
        model.transform.Rotate(0, 180, 0);

        FindObjectOfType<PinchZoom>().target = model.transform;
    }

    public void ClearModel()
    {
        StopVoiceover();

        if (adoptedModel != null)
        {
            if (nature != null)
            {
                // DestroyImmediate also destroys children, so detaching nature first keeps it
                // alive if it sits under adoptedModel.
                nature.transform.SetParent(null);
                nature.gameObject.SetActive(false);
            }

            DestroyImmediate(adoptedModel);
        }
    }

    public void OnButton()
    {
        if (loading)
            return;
        if (modelType == ModelType.animal)
        {
            ToggleGlobe(!globe.activeInHierarchy);
        }
        else if (modelType == ModelType.timed)
        {
            // Any scale other than 1, such as 0.5, becomes 0 first.
            Time.timeScale = Time.timeScale == 1 ? 0 : 1;
        }
        else if (modelType == ModelType.toggle)
        {
            adoptedModel.GetComponentInChildren<ToggleModel>().Toggle();
        }
        else if (modelType == ModelType.label)
        {
            adoptedModel.GetComponentInChildren<LabelModel>().Toggle();
        }
    }

    public void StopRotation()
    {
        StopCoroutine(rotate);
    }

    public void RotateY(float angle)
    {
        rotate = StartCoroutine(Rotate(angle));
    }

    IEnumerator Rotate(float angle)
    {
        // The target is read once, so later PinchZoom target changes do not redirect this
        // rotation. The turn is per frame: an angle of 1 at 30 fps gives 30 degrees per second.
        var t = FindObjectOfType<PinchZoom>().target;
        while (true)
        {
            t.Rotate(Vector3.up, angle, Space.World);
            yield return null;
        }
    }

    public void ToggleGlobe(bool active)
    {
        globe.SetActive(!globe.activeSelf);
        adoptedModel.SetActive(!adoptedModel.activeSelf);

        // Read after SetActive, so this reflects the new state.
        FindObjectOfType<PinchZoom>().target = globe.activeInHierarchy ? globe.transform : adoptedModel.transform;
        globe.transform.rotation = Quaternion.Euler(-90, 30, 0);
    }

    public void PlayVoiceover()
    {
        if (voiceoverSource.isPlaying)
            voiceoverSource.Pause();
        else
            StartCoroutine(Voiceover());
    }

    public void StopVoiceover()
    {
        voiceoverSource.Stop();
        // This also stops any running rotation coroutine on this component, and the narration
        // coroutine, so the model sound it paused resumes here.
        StopAllCoroutines();
        if (modelAudio != null)
            modelAudio.UnPause();
    }

    private IEnumerator Voiceover()
    {
        // If the model from a Set method is inactive, nothing plays.
        if (model != null && model.gameObject.activeInHierarchy)
        {
            // Kept in a field so StopVoiceover can unpause it if this coroutine is stopped early.
            modelAudio = adoptedModel.GetComponentInChildren<AudioSource>();
            voiceoverSource.clip = audioClip;
            voiceoverSource.Play();
            if (modelAudio != null)
            {
                modelAudio.Pause();
                // WaitForSeconds runs on scaled time, so with time scale 0 the loop waits until
                // time resumes. Pausing via PlayVoiceover makes isPlaying false, ending the loop
                // and resuming the model sound within half a second.
                while (voiceoverSource.isPlaying)
                    yield return new WaitForSeconds(.5f);

                modelAudio.UnPause();
            }
        }

        yield return null;
    }
}
