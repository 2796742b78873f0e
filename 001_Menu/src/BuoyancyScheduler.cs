/*
 * Refreshes opt-out state on enabled, registered buoyancy controllers, three per frame, only while
 * a game is in progress.
 */
using UnityEngine;

public class BuoyancyScheduler : Scheduler<BuoyancyScheduler, BuoyancyController>
{
	protected override int ObjectsPerFrame
	{
		get { return 3; }
	}

	protected override void UpdateObject(BuoyancyController target)
	{
		if (!GameManager.Instance.GameInProgress)
			return;

		if (!target.enabled)
			return;

		target.RefreshOptOut();
	}
}
