/*
 * Draws the throttle gauge: it highlights the label for the current throttle step and moves a
 * pointer with the ship's current speed. Labels are read from ValuesRoot's children at Start, and
 * both parts are refreshed every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThrottleGauge : MonoBehaviour
{
    [Header("Axis")]
    public ThrottleAxis ThrottleAxis;

    [Header("Values")]
    public Color SelectedValueColor;
    public Color DeselectedValueColor;
    public RectTransform ValuesRoot;

    [Header("Pointer")]
    public RectTransform Pointer;
    public Text SpeedText;

    private List<Text> _ValuesCache = new List<Text>();

    private void Start()
    {
        ValuesRoot.GetComponentsInChildren(_ValuesCache);
    }

    private void Update()
    {
        UpdateValues();
        UpdatePointer();
    }

    private void UpdateValues()
    {
        if (ThrottleAxis != null)
        {
            // The step's offset from MinValue counts labels from the end of the list: MinValue -1
            // with five labels lights label 4 at Value -1 and label 0 at Value 3.
            var value = ThrottleAxis.Value - ThrottleAxis.MinValue;
            for (int i = 0; i < _ValuesCache.Count; i++)
            {
                var text = _ValuesCache[i];
                text.color = i == _ValuesCache.Count - 1 - value ? SelectedValueColor : DeselectedValueColor;
            }
        }
    }

    private void UpdatePointer()
    {
        if(ShipController.LocalPlayerShip != null)
        {
            // Fraction of the gauge that sits below zero throttle: MinValue -1 and MaxValue 4 give
            // 1 / 5 = 0.2.
            var zeroMark = (float)Mathf.Abs(ThrottleAxis.MinValue) / (float)(Mathf.Abs(ThrottleAxis.MinValue) + Mathf.Abs(ThrottleAxis.MaxValue));

            var speed = ShipController.LocalPlayerShip.Speed;
            speed = Mathf.Clamp(speed, ShipController.LocalPlayerShip.MinSpeed, ShipController.LocalPlayerShip.MaxSpeed);

            var ratio = zeroMark;
            // Forward speed fills the span above the zero mark and reverse speed the span below.
            // With zeroMark 0.2, MaxSpeed gives ratio 1.
            if (speed > 0)
                ratio += (speed / ShipController.LocalPlayerShip.MaxSpeed) * (1 - zeroMark);
            else
            {
                // Reverse speed shrinks the ratio from the zero mark toward 0, reaching 0 at
                // MinSpeed; zero speed leaves it at zeroMark.
                ratio -= (speed / ShipController.LocalPlayerShip.MinSpeed) * zeroMark;
            }

            // The ratio scales the parent's height, so ratio 0.2 in a parent 200 tall puts the
            // pointer at y 40.
            Pointer.anchoredPosition = new Vector2(0, ratio * (Pointer.parent as RectTransform).rect.height);
            // Speed is multiplied by 30 and shown with one decimal, so 0.5 reads 15.0 Kts.
            SpeedText.text = (speed * 30).ToString("0.0") + " Kts";
        }
    }
}
