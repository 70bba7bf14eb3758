/*
 * Raises one of two events at start for the current screen orientation. After that, each frame
 * raises an event only when the orientation moves between the two portrait values and any other
 * value. The landscape event fires for every non-portrait orientation.
 */
using UnityEngine;
using UnityEngine.Events;

public class DeviceOrientationDetector : MonoBehaviour
{
    public UnityEvent OnChangeToPortrait;
    public UnityEvent OnChangeToLandscape;
    /// <summary>
    /// The last reported state; it keeps the same event from firing again every frame.
    /// </summary>
    private bool portrait=true;
    // Use this for initialization
    void Start()
    {
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            OnChangeToPortrait.Invoke();
        }
        else
        {
            OnChangeToLandscape.Invoke();
            portrait = false;
        }
    }

    private void Update()
    {
        if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            if (!portrait)
            {
                OnChangeToPortrait.Invoke();
                portrait = true;
            }
        }
        else
        {
            if (portrait)
            {
                OnChangeToLandscape.Invoke();
                portrait = false;
            }
        }
    }
}
