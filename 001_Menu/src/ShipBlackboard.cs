/*
 * State shared by a ship's tree tasks: ship types set by AIController, the attack target, the
 * control point being captured, and the pending move destination with its stop distance. Null
 * means none.
 */
using System;
using Tools.BehaviourTree;
using UnityEngine;

[Serializable]
public class ShipBlackboard : Blackboard {
	public ShipType TargetShipType { get; set; }
	public ShipType CounterShipType { get; set; }
	public ShipController AttackTarget = null;
	public ControlPoint ControlPointTarget = null;
	public Vector3? MoveDestination = null;
	public float StopDistance = 0f;
}
