using UnityEngine;
using Tools.BehaviourTree;

public class SetRandomDestinationTask : ShipControllerTask {
	public override TaskStatus Run() {
		Vector3[] bounds = SingletonBehaviour<MapBounds>.Instance.GetBounds();
		// Random points fall within half a side of the map bounds around the origin, on the water.
		float diff = (bounds[0] - bounds[1]).magnitude;
		float halfDiff = diff / 2f;

		Vector2 point = Random.insideUnitCircle * halfDiff;
		ShipBlackboard.MoveDestination = new Vector3(point.x, 0f, point.y);
		ShipBlackboard.StopDistance = ShipController.Length;
		return TaskStatus.Success;
	}
}
