/*
 * At start, sets this panel's height and/or width to the parent's size minus the button's size.
 * Example: a parent 800 high with a button 100 high gives a height of 700. The other dimension
 * keeps its current rect size.
 */
using UnityEngine;

public class PannelResizer : MonoBehaviour
{
    [SerializeField] private RectTransform button;
    [SerializeField] private bool setHeight;
    [SerializeField] private bool setWidth;
    private RectTransform rectangle;

    private void Start()
    {
        rectangle = GetComponent<RectTransform>();
        if(setHeight)
        {
            SetHeight();
        }

        if(setWidth)
        {
            SetWidth();
        }
    }

    private void SetHeight()
    {
        float height = transform.parent.GetComponent<RectTransform>().rect.height - button.rect.height;
        // sizeDelta equals the final size only when the anchors do not stretch.
        rectangle.sizeDelta = new Vector2(rectangle.rect.width, height);
    }

    private void SetWidth()
    {
        float width = transform.parent.GetComponent<RectTransform>().rect.width - button.rect.width;
        rectangle.sizeDelta = new Vector2(width,rectangle.rect.height);
    }
}
