using UnityEngine;
using Tools.BehaviourTree;

public class SetRandomDestinationTask : ShipControllerTask {
	public override TaskStatus Run() {
		Vector3[] bounds = SingletonBehaviour<MapBounds>.Instance.GetBounds();
		// Random points fall within half the diagonal of the map bounds around the origin, on the
		// XY plane since the Vector2 cast leaves z at zero.
		float diff = (bounds[0] - bounds[1]).magnitude;
		float halfDiff = diff / 2f;

		ShipBlackboard.MoveDestination = (Vector3)(Random.insideUnitCircle * halfDiff);
		ShipBlackboard.StopDistance = ShipController.Length;
		return TaskStatus.Success;
	}
}
