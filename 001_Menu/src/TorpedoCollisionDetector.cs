/*
 * Reports whether any torpedo not fired by this ship lies within maxDistance and is heading toward
 * it.
 */
using UnityEngine;

public sealed class TorpedoCollisionDetector : CollisionDetector
{
   private readonly float _SqrDistance;
   public TorpedoCollisionDetector(ShipController owner, float updateInterval, float maxDistance)
      : base(owner, updateInterval)
   {
      // Squared once so Detect compares sqrMagnitude without a square root.
      _SqrDistance = maxDistance * maxDistance;
   }

   protected override bool Detect()
   {
      bool result = false;

      foreach (TorpedoProjectile torpedo in TorpedoController.ActiveTorpedoes)
      {
         Vector3 direction = Owner.transform.position - torpedo.transform.position;

         if (torpedo.ProjectileDamage.Instigator == Owner)
            continue;

         // Skips torpedoes whose trajectory points more than 90 degrees away from this ship.
         if (Vector3.Dot(torpedo.Trajectory.direction, direction) < 0)
            continue;

         float sqrMagnitude = direction.sqrMagnitude;
         result = sqrMagnitude < _SqrDistance;

         if (result)
            break;
      }

      return result;
   }
}
