/*
 * Hides its GameObject on the first frame, then removes this component.
 */
using UnityEngine;

public class Workaround_DisableOnStart : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(false);
        Destroy(this);
    }
}
