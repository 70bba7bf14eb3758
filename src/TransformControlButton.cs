/*
 * Invokes OnButtonHold once per frame between pointer down and pointer up, turning a press into a
 * continuous action.
 */
using UnityEngine;
using UnityEngine.Events;

public class TransformControlButton : MonoBehaviour {

    [SerializeField] private UnityEvent OnButtonHold;
    private bool buttonDown;

    private void Update()
    {
        if (buttonDown)
        {
            OnButtonHold.Invoke();
        }
    }

    public void OnPointerDown()
    {
        buttonDown = true;
    }

    public void OnPointerUp()
    {
        buttonDown = false;
    }
}
