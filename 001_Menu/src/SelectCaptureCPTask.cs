/*
 * Chooses a control point not owned by the ship's team as ControlPointTarget. Each candidate's
 * NavMesh path length is measured, and points with no path get -1 and are skipped. The rest are
 * scored by the largest distance minus their jittered distance. Fails when no unowned or reachable
 * point exists.
 */
using UnityEngine;
using System.Linq;
using Tools.BehaviourTree;

public class SelectCaptureCPTask : ShipControllerTask {
	private const float RandomFraction = 0.5f;

	public override TaskStatus Run() {
		var unownedCP = ControlPoint.ControlPoints.Values
			.Where(a => !(a.OwnerTeam == ShipController.TeamIndex)).ToList();
		if (unownedCP.Count == 0) {
			return TaskStatus.Failure;
		}
		var distances = unownedCP.Select(GetDistance).ToList();

		// The maximum includes the -1 entries, which are harmless because those are skipped below.
		float maxDistance = distances.Max();

		int bestIndex = -1;
		float maxScore = float.NegativeInfinity;
		for (int i = 0; i < unownedCP.Count; i++) {
			float distance = distances.ElementAt(i);
			if (distance < 0f) {
				continue;
			}
			// Shorter paths score higher, with each distance jittered by up to ±50%; the farthest
			// point can score at or below zero.
			float score = maxDistance - (distance + distance * Random.Range(-1f, 1f) * RandomFraction);
			// With distances 100 and 300, the first scores 150–250 and the second -150–150, so the
			// nearer point usually wins.
			if (score > maxScore) {
				maxScore = score;
				bestIndex = i;
			}
		}

		if (bestIndex == -1) {
			return TaskStatus.Failure;
		}

		ShipBlackboard.ControlPointTarget = unownedCP[bestIndex];

		return TaskStatus.Success;
	}

	private float GetDistance(ControlPoint point) {
		var position = point.transform.position;
		var path = new UnityEngine.AI.NavMeshPath();
		bool hasPath = UnityEngine.AI.NavMesh.CalculatePath(ShipController.transform.position,
			position, UnityEngine.AI.NavMesh.AllAreas, path);
		if (hasPath) {
			return path.GetLength();
		}

		return -1f;
	}
}
