/*
 * Listens to the sibling Toggle's value changes and invokes onTrue or onFalse. When the matching
 * sprite is assigned, it also swaps the Image sprite and sets the child text to white when on, or
 * back to its starting color when off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class ToggleHandler : MonoBehaviour
{
    [SerializeField] private Sprite imageActive;
    [SerializeField] private Sprite imageInactive;

    [SerializeField] private UnityEvent onTrue;
    [SerializeField] private UnityEvent onFalse;

    private Image image;
    private Text text;
    private Color inactiveColor;


    void Awake()
    {
        var toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnClick);
        text = GetComponentInChildren<Text>();
        // Built from red, green and blue only, so the restored color has alpha 1.
        inactiveColor = new Color(text.color.r, text.color.g, text.color.b);
        image = GetComponent<Image>();
    }

    protected virtual void OnClick(bool isOn)
    {
        if (isOn)
        {
            onTrue.Invoke();
            // Without a sprite for a state, both the sprite and the text color stay as they were.
            if (imageActive)
            {
                image.sprite = imageActive;
                text.color = Color.white;
            }
        }
        else
        {
            onFalse.Invoke();
            if (imageInactive)
            {
                image.sprite = imageInactive;
                text.color = inactiveColor;
            }
        }
    }
}
