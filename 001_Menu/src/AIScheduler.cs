/*
 * Updates registered AI controllers three per frame, but only while a game is in progress.
 */
using UnityEngine;

public class AIScheduler : Scheduler<AIScheduler, AIController>
{
	protected override int ObjectsPerFrame
	{
		get { return 3; }
	}

	protected override void UpdateObject(AIController target)
	{
		if (!GameManager.Instance.GameInProgress)
			return;

		target.UpdateAI();
	}
}
