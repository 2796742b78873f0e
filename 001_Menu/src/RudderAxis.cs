/*
 * Steers the local ship's rudder from held A and D keys through the shared AxisWidget press
 * handling.
 */
using UnityEngine;

public class RudderAxis : AxisWidget
{
	#region Overrides of AxisWidget

	protected override void OnPressedChanged(bool value, int increment)
	{
		if (!CanInteract)
			return;

		// A press adds the increment and a release takes it back, clamped to -1..1. Holding A
		// gives -1, adding D gives 0, and releasing A then gives +1.
		var directionIncrement = increment * (value ? 1 : -1);
		CurrentDirection = Mathf.Clamp(CurrentDirection + directionIncrement, -1, 1);

		SetAxisValue(CurrentDirection);
	}

	protected override void SetAxisValue(float value)
	{
		// Changes are not sent to the ship while interaction is off or no game is in progress.
		if (!CanInteract || !SingletonBehaviour<GameManager>.Instance.GameInProgress)
			return;

		LocalPlayerShip.SetRudder(value);
	}

	protected override void UpdateKeyInput()
	{
		if (Input.GetKeyDown(KeyCode.D))
			OnPressedChanged(true, 1);
		if (Input.GetKeyUp(KeyCode.D))
			OnPressedChanged(false, 1);
		if (Input.GetKeyDown(KeyCode.A))
			OnPressedChanged(true, -1);
		if (Input.GetKeyUp(KeyCode.A))
			OnPressedChanged(false, -1);
	}

	#endregion
}
