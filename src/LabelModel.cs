/*
 * Toggle flips a private boolean and does nothing else.
 */
using System.Collections.Generic;
using UnityEngine;



public class LabelModel : MonoBehaviour
{
    [SerializeField] List<GameObject> models;
    bool active;
    public void Toggle()
    {
        active = !active;
    }
}
