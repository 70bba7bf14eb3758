using UnityEngine;
using System.Collections;

/// <summary>
/// A one-finger drag or held mouse button spins the target. A two-finger pinch or the scroll wheel
/// scales it.
/// </summary>
public class PinchZoom : MonoBehaviour
{
    //the reference to the transform you want to zoom and rotate
    public Transform target;
    /// <summary>
    /// When set and active, a drag turns this object about its local Z instead of the target.
    /// </summary>
    public Transform targetForRotationX;
    //speed of the pinch zoom
    public float zoomMultiplier = 0.005f;
    public float rotateMultiplier = 1f;

    private bool dragging = false;
    private Vector3 previousPosition;

    private void Update()
    {
        if (target == null)
        {
            return;
        }
        // A drag delta applies only if the previous frame was also dragging. The first frame just
        // records the position, so the model does not jump.
        bool rotating = false;
        //Is there one touch or a held mouse button?
        if (Input.touchCount == 1 || Input.GetMouseButton(0))
        {
            // Input over UI elements neither rotates nor zooms. A touch is checked by its finger.
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount == 1 ? Input.GetTouch(0).fingerId : -1))
            {
                if (dragging)
                {
                    Vector2 difference = Input.mousePosition - previousPosition;
                    if (targetForRotationX != null && targetForRotationX.gameObject.activeInHierarchy)
                    {
                        targetForRotationX.transform.Rotate(0, 0, -difference.x * rotateMultiplier);
                    }
                    else
                    {
                        if (target.gameObject.activeInHierarchy)
                        {
                            // World Y keeps the spin vertical whatever the target's tilt.
                            target.transform.Rotate(0, -difference.x * rotateMultiplier, 0, Space.World);
                        }
                    }
                }
                previousPosition = Input.mousePosition;
                rotating = true;
            }
        }
        dragging = rotating;
        {
            //Store both touches.
            if (Input.touchCount == 2)
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                //Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                //Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                //Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = touchDeltaMag - prevTouchDeltaMag;

                // Returning keeps a pinch frame from also applying scroll zoom.
                ZoomIn(deltaMagnitudeDiff);
                return;
            }

            //zoom using desktop mouse
            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                // One scroll notch is 1 × 200 × 0.005 = 1.0 added to the scale.
                ZoomIn(Input.mouseScrollDelta.y * 200);
            }
        }
    }

    /// <summary>
    /// The step is scaled by zoomMultiplier and applied to all axes only if the x scale stays under
    /// 2.5 when growing or over 0.4 when shrinking. A step that would cross a limit is dropped, not
    /// clamped. For example, +0.2 at scale 2.4 is rejected.
    /// </summary>
    public void ZoomIn(float deltaMagnitudeDiff)
    {
        deltaMagnitudeDiff *= zoomMultiplier;

        if (deltaMagnitudeDiff > 0 && target.localScale.x < 2.5f - deltaMagnitudeDiff || deltaMagnitudeDiff < 0 && target.localScale.x > 0.4f - deltaMagnitudeDiff)
        {
            target.localScale = target.localScale + new Vector3(deltaMagnitudeDiff, deltaMagnitudeDiff, deltaMagnitudeDiff);
        }
    }

    /// <summary>
    /// Repeats the same step every frame until StopZoom, which ends every coroutine here.
    /// </summary>
    public void StartZoom(float delta)
    {
        StartCoroutine(Zoom(delta));
    }

    public void StopZoom()
    {
        StopAllCoroutines();
    }


    IEnumerator Zoom(float delta)
    {
        // The step is not scaled by frame time, so zoom speed follows the frame rate.
        while (true)
        {
            ZoomIn(delta);
            yield return null;
        }
    }
}
