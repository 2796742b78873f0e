/*
 * Turns a drag on this UI area into a smoothed look delta for the camera arm. The first pointer
 * down is tracked by its id, and that finger's per-frame touch delta becomes the target. Update
 * eases the value it sends toward that target.
 */
using U = UnityEngine;

public class CameraInputWidget : U.MonoBehaviour, U.EventSystems.IPointerDownHandler, U.EventSystems.IPointerUpHandler
{
    private bool _HasTouch;
    private bool _WasDragged;

    private int _PointerID;
    private U.Vector2 _TargetTouchDelta;
    private U.Vector2 _CurrentTouchDelta;

    private void Update()
    {
        if (_HasTouch)
        {
            for (int i = 0; i < U.Input.touches.Length; ++i)
            {
                if (U.Input.touches[i].fingerId == _PointerID)
                    _TargetTouchDelta = U.Input.touches[i].deltaPosition;
            }
		}
        else
        {
            _TargetTouchDelta = U.Vector2.zero;
        }

        _TargetTouchDelta.y *= -1;
        // With a factor of deltaTime*15, at 60 fps each frame closes 25% of the remaining gap, so
        // after release the delta eases to zero instead of stopping dead.
        _CurrentTouchDelta = U.Vector2.Lerp(_CurrentTouchDelta, _TargetTouchDelta, U.Time.deltaTime * 15f);

        SingletonBehaviour<CameraArm>.Instance.SetTouchDelta(_CurrentTouchDelta);
    }

    void OnDisable()
    {
        if (SingletonBehaviour<CameraArm>.Instance != null)
        {
            // Zeroed on disable so the camera does not keep turning with the last delta it
            // received.
            SingletonBehaviour<CameraArm>.Instance.SetTouchDelta(U.Vector2.zero);
        }
    }

    public void OnPointerDown(U.EventSystems.PointerEventData eventData)
    {
        if (!_HasTouch)
        {
            _HasTouch = true;
            _PointerID = eventData.pointerId;
        }
    }

    public void OnPointerUp(U.EventSystems.PointerEventData eventData)
    {
        if (_HasTouch && _PointerID == eventData.pointerId)
        {
            _HasTouch = false;
            _TargetTouchDelta = U.Vector2.zero;
        }
    }
}
