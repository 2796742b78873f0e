/*
 * Rudder gauge for the local player's ship. Start maps the children of ValuesRoot to evenly spaced
 * values from -1 to 1. During a game, each frame the pointer moves to the rudder position and the
 * label nearest to it eases to the selected colour. The gauge fades out while the rudder is at 0
 * and fades in otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurnGauge : MonoBehaviour
{
    [Header("Values")]
    public Color SelectedValueColor;
    public Color DeselectedValueColor;
    public RectTransform ValuesRoot;

    [Header("Pointer")]
    public RectTransform Pointer;

    private RectTransform _PointerParent;
    private CanvasGroup _CanvasGroup;

    private readonly List<Text> _TextCache = new List<Text>();
    private readonly List<float> _ValuesCache = new List<float>();

    private void Start()
    {
        _PointerParent = Pointer.parent as RectTransform;
        _CanvasGroup = GetComponent<CanvasGroup>();
        // The gauge starts hidden, and UpdatePointer fades it in once the rudder leaves 0.
        _CanvasGroup.alpha = 0;

        for (int i = 0; i < ValuesRoot.childCount; i++)
        {
            Transform valueTransform = ValuesRoot.GetChild(i);

            // With 5 children the values are -1, -0.5, 0, 0.5 and 1.
            float value = (((float)i / (ValuesRoot.childCount - 1)) - 0.5f) * 2;
            Text text = valueTransform.GetComponentInChildren<Text>();

            _ValuesCache.Add(value);
            _TextCache.Add(text);
        }
    }

    private void Update()
    {
        UpdatePointer();
    }

    private void UpdatePointer()
    {
        if (ShipController.LocalPlayerShip == null || !GameManager.Instance.GameInProgress)
        {
            return;
        }

        float movementControllerRudder = ShipController.LocalPlayerShip.MovementController.RudderPosition;

        float minDistance = float.MaxValue;
        int closestIndex = 0;

        for (int i = 0; i < _ValuesCache.Count; i++)
        {
            float distance = Mathf.Abs(_ValuesCache[i] - movementControllerRudder);

            // The strict comparison keeps the lower index when two labels are equally close.
            if (minDistance > distance)
            {
                minDistance = distance;
                closestIndex = i;
            }
        }

        for (int i = 0; i < _TextCache.Count; i++)
        {
            Color selectedOption = closestIndex == i ? SelectedValueColor : DeselectedValueColor;
            _TextCache[i].color = Color.Lerp(_TextCache[i].color, selectedOption, Time.deltaTime * 5);
        }

        // The rudder range of -1 to 1 spans half the parent width on each side of centre. For
        // example, 0.5 on a parent 200 wide gives 50.
        Pointer.anchoredPosition = new Vector2(movementControllerRudder * _PointerParent.rect.width / 2, 0);

        // Only an exact 0 counts as centred.
        float alpha = movementControllerRudder == 0 ? 0 : 1;
        _CanvasGroup.alpha = Mathf.Lerp(_CanvasGroup.alpha, alpha, Time.deltaTime * 3);
    }
}
