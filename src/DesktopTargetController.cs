/*
 * Holds the model currently being shown and drives what the user can do with it. The SetModel,
 * SetAirFlowModel and SetVolcanoModel methods record the model, its kind and its narration clip,
 * reset time to normal speed and hide the globe. AdoptChild then places a loaded object in front
 * of the main camera and makes it the PinchZoom target. OnButton runs an action that depends on
 * the model kind. Narration plays the recorded clip and pauses the model's own sound until it
 * ends. ClearModel stops narration and destroys the adopted object.
 */
using Dorrotec.Controller;
using System.Collections;
using UnityEngine;
public class DesktopTargetController : MonoBehaviour
{
    /// <summary>
    /// Chooses what OnButton does and how low AdoptChild places the object.
    /// </summary>
    private enum ModelType
    {
        animal,
        airflow,
        volcano
    }
    public GameObject nature;
    GameObject model;
    [SerializeField] AudioSource voiceoverSource;
    [SerializeField] GameObject globe;
    TimeController timeController;
    private AudioSource modelAudio;
    private AudioClip audioClip;
    ModelType modelType;

    /// <summary>
    /// The instance that ClearModel destroys and that ToggleGlobe, OnButton and narration act on;
    /// model is what the Rotate methods turn.
    /// </summary>
    public GameObject adoptedModel;

    void Start()
    {
        timeController = FindObjectOfType<TimeController>();
    }


    public void SetModel(AnimalModel model)
    {
        Time.timeScale = 1;
        this.model = model.gameObject;
        modelType = ModelType.animal;
        // The globe's first material takes this animal's texture, so it is ready before the globe
        // is first shown.
        globe.GetComponentInChildren<MeshRenderer>().materials[0].SetTexture("_MainTex", model.GlobeTexture);
        globe.SetActive(false);
        nature.SetActive(true);
        nature.transform.localPosition = Vector3.zero;
        nature.transform.rotation = Quaternion.identity;
        nature.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        model.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        audioClip = model.AudioClip;
    }

    public void SetAirFlowModel(AirflowModel model)
    {
        Time.timeScale = 1;
        this.model = model.gameObject;
        modelType = ModelType.airflow;
        globe.gameObject.SetActive(false);
        audioClip = model.AudioClip;
    }

    public void SetVolcanoModel(ToggleModelAllocator model)
    {
        Time.timeScale = 1;
        this.model = model.gameObject;
        modelType = ModelType.volcano;
        globe.gameObject.SetActive(false);
        audioClip = model.AudioClip;
    }

    public void AdoptChild(GameObject model)
    {
        // Adoption is skipped when there is no object, no SceneNavigator, or a scene change is
        // already under way.
        if (model == null)
        {
            return;
        }
        var navigator = FindObjectOfType<SceneNavigator>();
        if (navigator == null)
        {
            return;
        }
        if (navigator.IsChanging)
        {
            return;
        }
        adoptedModel = model;
        model.transform.SetParent(transform);
        // Example: with the camera at the origin facing +z with up +y, an animal lands at (0,
        // -0.5, 2) and an airflow model at (0, -0.35, 2).
        float offset = modelType == ModelType.airflow ? 0.35f : modelType== ModelType.animal ? 0.5f : 0.5f;
        model.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 2 - Camera.main.transform.up * offset;
        model.transform.rotation = Camera.main.transform.rotation;
        // After copying the camera's rotation, a half turn about its own y axis makes the object
        // face back toward the camera.
        model.transform.Rotate(0, 180, 0);
        FindObjectOfType<PinchZoom>().target = model.transform;

    }


    public void ClearModel()
    {
        StopVoiceover();
        // nature is detached and hidden only when an adopted object exists.
        if (adoptedModel != null)
        {
            nature.transform.SetParent(null);
            nature.gameObject.SetActive(false);
            DestroyImmediate(adoptedModel);
        }
    }

    public void OnButton()
    {
        if (modelType == ModelType.animal)
        {
            ToggleGlobe(!globe.activeInHierarchy);
        }
        else if (modelType == ModelType.airflow)
        {
            // Pauses or resumes the airflow model: a scale of 1 becomes 0, and any other value
            // becomes 1.
            Time.timeScale = Time.timeScale == 1 ? 0 : 1;
        }
        else
        {
            adoptedModel.GetComponentInChildren<ToggleModel>().Toggle();
        }
    }

    public void RotateX(float angle)
    {
        model.transform.Rotate(Vector3.right, angle);
    }

    public void RotateY(float angle)
    {
        model.transform.Rotate(Vector3.up, angle, Space.World);
    }

    /// <summary>
    /// Flips the active state of both the globe and the adopted object, then zooms the globe if it
    /// is now visible, otherwise the adopted object.
    /// </summary>
    public void ToggleGlobe(bool active)
    {
        globe.SetActive(!globe.activeSelf);
        adoptedModel.SetActive(!adoptedModel.activeSelf);
        FindObjectOfType<PinchZoom>().target = globe.activeInHierarchy ? globe.transform : adoptedModel.transform;
    }



    public void PlayVoiceover()
    {
        StartCoroutine(Voiceover());
    }

    public void StopVoiceover()
    {
        voiceoverSource.Stop();
        // Also ends any narration coroutine still waiting, so the model sound it paused resumes here.
        StopAllCoroutines();
        if (modelAudio != null)
            modelAudio.UnPause();
    }


    IEnumerator Voiceover()
    {
        if (model != null && model.gameObject.activeInHierarchy)
        {
            // Kept in a field so StopVoiceover can resume it.
            modelAudio = adoptedModel.GetComponentInChildren<AudioSource>();
            voiceoverSource.clip = audioClip;
            voiceoverSource.Play();
            if (modelAudio != null)
            {
                modelAudio.Pause();
                // WaitForSeconds counts scaled time, so while timeScale is 0 the model sound stays
                // paused.
                yield return new WaitForSeconds(audioClip.length);
                modelAudio.UnPause();
            }
        }
        yield return null;
    }
}
