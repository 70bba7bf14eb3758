/*
 * Captures the world rotation at Awake and reapplies it as the local rotation on every enable.
 */
using UnityEngine;

public class ResetRotation : MonoBehaviour
{
    Vector3 rotation;

    void Awake()
    {
        rotation = transform.rotation.eulerAngles;
        Debug.Log("Rotation: " + rotation);
    }
    private void OnEnable()
    {
        transform.localRotation = Quaternion.Euler(rotation);
    }
}
