/*
 * Switches the camera to another ship on pointer release, then shows that ship in the allied info
 * panel. The panel update runs as a coroutine because AlliedInfoWidget may not exist yet.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NextShipButton : MonoBehaviour, IPointerUpHandler
{
	public Sprite Pressed;

	private Image _Image;

	private void Start()
	{
		_Image = GetComponent<Image>();
	}

	#region IPointerUp Members

	public void OnPointerUp(PointerEventData eventData)
	{
		StartCoroutine(NextShipTask());
	}
	
	#endregion

	private IEnumerator NextShipTask()
	{
		// The button's facing picks the direction: positive x scale passes true, and a mirrored
		// copy with negative x scale passes false.
		var isNext = transform.localScale.x > 0;
		SingletonBehaviour<CameraArm>.Instance.FollowNextShip(isNext);

		// Waits frame by frame until the singleton exists, then reads the ship CameraArm is now
		// following.
		yield return new WaitUntil(() => SingletonBehaviour<AlliedInfoWidget>.Instance != null);
		SingletonBehaviour<AlliedInfoWidget>.Instance.SetShip(SingletonBehaviour<CameraArm>.Instance.FollowShip);
	}
}
