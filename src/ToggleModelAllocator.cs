/*
 * On activation, aims pinch zoom at this object and registers it with TargetController as a toggle
 * model.
 */
using UnityEngine;

public class ToggleModelAllocator : ModelAllocation
{
    public AudioClip AudioClip;

    public override void Activate()
    {
        base.Activate();
        FindObjectOfType<PinchZoom>().target = transform;
        FindObjectOfType<TargetController>().SetVolcanoModel(this);
    }
}
