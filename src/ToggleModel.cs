/*
 * Depending on the behaviour string, either flips the shared label on TargetController or cycles
 * through a list so one object at a time is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleModel : MonoBehaviour
{
    [SerializeField] private List<GameObject> models;
    [SerializeField] private string behaviour;
    private bool state;
    private int active;

    public void Toggle()
    {
        if (behaviour == "label")
        {
            state = !state;
            FindObjectOfType<TargetController>().label.SetActive(state);
        }
        else
        {
            models[active].SetActive(false);
            // Example: with three models and active at 2, model 2 is hidden and model 0 shown.
            active += 1;
            if (active >= models.Count)
                active = 0;
            models[active].SetActive(true);
        }
    }

    private void OnDisable()
    {
        state = false;
        FindObjectOfType<TargetController>().label.SetActive(false);
    }
}
