/*
 * While the pointer is held on this button, a static flag shows every ship status marker. Release
 * or destruction clears the flag so it is not left on.
 */
using UI.Markers;
using UnityEngine;
using UnityEngine.EventSystems;

public class DetailViewButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private void Start()
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        ShipStatusMarkerProvider.ShowAll = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        ShipStatusMarkerProvider.ShowAll = false;
    }

    private void OnDestroy()
    {
        ShipStatusMarkerProvider.ShowAll = false;
    }
}
