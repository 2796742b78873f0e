/*
 * Reports an obstacle in the direction of travel by raycasting against the navigation obstacle
 * layer. The ray grows with speed, and ships below a minimum speed never report.
 */
using UnityEngine;

public sealed class NavigationCollisionDetector : CollisionDetector
{
   private readonly float _MinVelocity;
   private readonly float _DistanceCoefficient;
   private readonly float _SteeringCoefficient;

   public NavigationCollisionDetector(ShipController owner, float updateInterval, float minVelocity, float distanceCoefficient)
      : base(owner, updateInterval)
   {
      _MinVelocity          = minVelocity;
      _DistanceCoefficient  = distanceCoefficient;
      // Submarines cast 2.5 times farther.
      _SteeringCoefficient  = (owner.ShipType == ShipType.Submarine) ? 2.5f : 1f;
   }
   
   protected override bool Detect()
   {
      float speed = Owner.Velocity.magnitude;
      if (speed < _MinVelocity)
         return false;
      
      // A ship moving backward casts astern.
      int dir = Vector3.Dot(Owner.Velocity, Owner.transform.forward) > 0 ? 1 : -1;
      Vector3 origin     = Owner.transform.position;
      Vector3 ray        = Owner.transform.forward * dir;
      // Example: coefficient 10 at speed 2 gives 20 units, or 50 for a submarine.
      float   rayLength  = _DistanceCoefficient * _SteeringCoefficient * speed;

      return Physics.Raycast(origin, ray, rayLength, Layers.Masks.NavigationObstacle);
   }
}
