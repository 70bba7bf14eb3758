/*
 * After the base activation, aims PinchZoom at this model and registers it through
 * TargetController's SetAirFlowModel.
 */
using UnityEngine;

public class AirflowModel : ModelAllocation
{
    public AudioClip AudioClip;

    public override void Activate()
    {
        base.Activate();
        FindObjectOfType<PinchZoom>().target = transform;
        FindObjectOfType<TargetController>().SetAirFlowModel(this);
    }
}
