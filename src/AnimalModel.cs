using UnityEngine;

public class AnimalModel : ModelAllocation
{
    public AudioClip AudioClip;
    public Texture GlobeTexture;

    public override void Activate()
    {
        base.Activate();
        FindObjectOfType<PinchZoom>().target = transform;
        FindObjectOfType<TargetController>().SetModel(this);
    }

    protected override void OnModelLoaded()
    {
        // Nature stands under the loaded animal with the local values that SetModel gave it.
        controller.nature.transform.SetParent(createdModel.transform, false);
    }
}
