/*
 * Activate asks the controller to clear its model, then loads the named Resources asset
 * asynchronously while showing a loading object. It instantiates the asset under this transform,
 * registers it as the controller's adopted model and calls the OnModelLoaded hook. The
 * controller's loading flag is true for the whole load. DropChild cancels any load in progress. It
 * destroys a half-finished model, or else hands the model to the controller to adopt.
 */
using System.Collections;
using UnityEngine;

public class ModelAllocation : MonoBehaviour, IModelAllocator
{
    [SerializeField] private string model;
    [SerializeField] GameObject loading;
    protected GameObject createdModel;
    protected TargetController controller;


    void Awake()
    {
        controller = FindObjectOfType<TargetController>();
    }


    public virtual void Activate()
    {
        controller.ClearModel();
        StartCoroutine(LoadModel());
    }


    public virtual void DropChild()
    {
        StopAllCoroutines();
        loading.SetActive(false);
        // A drop during loading discards the model instead of adopting it.
        if (controller.loading)
        {
            DestroyImmediate(createdModel);
            controller.ClearModel();
        }
        else if (controller != null)
        {
            controller.AdoptChild(createdModel);
        }
    }

    void OnDisable()
    {
        Time.timeScale = 1;
    }


    IEnumerator LoadModel()
    {
        controller.loading = true;

        // Frees assets that are no longer referenced before the next one loads.
        Resources.UnloadUnusedAssets();
        loading.SetActive(true);
        ResourceRequest request = Resources.LoadAsync(model);
        yield return request;
        GameObject prefab = request.asset as GameObject;
        loading.SetActive(false);
        createdModel = Instantiate(prefab, transform);
        controller.adoptedModel = createdModel;
        OnModelLoaded();

        controller.loading = false;
    }

    /// <summary>
    /// Subclasses override this to act once the instance exists; it runs before loading is cleared.
    /// </summary>
    protected virtual void OnModelLoaded()
    {

    }
}
