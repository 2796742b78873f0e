/*
 * Tints its Image while the NavigationButton above it is held, using PressedColor on press and
 * NormalColor on release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TurnArrow : MonoBehaviour
{
    public Color NormalColor;
    public Color PressedColor;

    private Image _Image;
    private NavigationButton _NavigationButton;

    private void Start()
    {
        _Image = GetComponent<Image>();
        _NavigationButton = GetComponentInParent<NavigationButton>();
        _NavigationButton.OnPressedChanged += (bool a) => _Image.color = a ? PressedColor : NormalColor;
    }
}
