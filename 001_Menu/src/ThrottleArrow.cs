/*
 * Tints its Image with PressedColor or NormalColor on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThrottleArrow : MonoBehaviour
{
    public Color NormalColor;
    public Color PressedColor;

    private Image _Image;

    private void Start()
    {
        _Image = GetComponent<Image>();
    }

    public void SetHighlight(bool highlight)
    {
        // Calls that come before Start has cached the Image are skipped.
        if(_Image != null)
            _Image.color = highlight ? PressedColor : NormalColor;
    }
}
