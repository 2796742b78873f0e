/*
 * Drives a ship rigidbody each physics step from the ShipController's throttle and rudder, and
 * keeps it inside the map boundary. Start copies the bound points onto the XZ plane and derives
 * engine power from mass and the buffed speed stat. FixedUpdate turns the rudder gradually toward
 * its target, then applies engine plus steering force at EnginePivot and an extra yaw torque. A
 * ship found outside the bounds is projected onto the line through its two nearest bound points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MovementController : MonoBehaviour
{
   public const float SteerThrottle        = 0.55f;
   public const float ReverseCoeff         = 0.45f;
   public const float BreakingCoeff        = 0.45f;
   public const float TurnPowerCoeff       = 0.65f;
   public const float MaxRudderAngle       = 65f;
   public const float SpeedToPowerMultiplier = 1000f;

   public float EnginePower    = 300f;
   public float RudderAngleSpeed = 15f;
   public float SteerSurface = 25f; 
   public Transform EnginePivot;
   private Rigidbody _Rigidbody;
   private ShipController _ShipController;
   
   private float _CurrentRudderAngle;
   /// <summary>
   /// Maps the rudder angle back to the input scale; an angle of -32.5 reports 0.5, the rudder
   /// value that targets it.
   /// </summary>
   public float  RudderPosition { get { return -_CurrentRudderAngle / MaxRudderAngle; }}
   
   private readonly List<Vector2> _Bounds = new List<Vector2>(4);
   private readonly List<DistanceToBound> _Distances = new List<DistanceToBound>(4);
   private readonly List<Vector2> _Line = new List<Vector2>(2);

   private void Start()
   {
      _Rigidbody = GetComponent<Rigidbody>();
      _ShipController = GetComponent<ShipController>();
      if (SingletonBehaviour<MapBounds>.Instance != null)
      {
         var tmpBounds = SingletonBehaviour<MapBounds>.Instance.GetBounds();
         Array.ForEach(tmpBounds, point => _Bounds.Add(new Vector2(point.x, point.z)));
         // One reusable DistanceToBound per bound point, so CollisionToBorder only refills them.
         _Bounds.ForEach(x => _Distances.Add(new DistanceToBound()));
      }
      SetSpeed();
   }

   private void SetSpeed()
   {
      var speed = _ShipController.ShipStats.GetBuffedFieldValue(ShipStatName.Speed);
      // Overwrites the inspector EnginePower; for example, mass 2000 and speed 30 give
      // 2000*30/1000 = 60.
      var power = (_Rigidbody.mass * speed) / SpeedToPowerMultiplier;
      EnginePower = power;
   }
   
   private void FixedUpdate()
   {
      // Without a MapBounds instance the bounds list stays empty and the border check is skipped.
      if (SingletonBehaviour<MapBounds>.Instance != null)
      {
         var position = new Vector2(transform.position.x, transform.position.z);
         if (!MapBorder.CheckPositionInBounds(position, _Bounds))
            CollisionToBorder(position);
      }
      
      Vector3 velocity       = _ShipController.Velocity;
      float   speed          = velocity.magnitude;
      float   speedToForward = Vector3.Dot(velocity, transform.forward);
      float   throttle       = _ShipController.Throttle;
      float   rudder         = _ShipController.Rudder;
      // A dead ship gets no engine force or extra torque, but the speed-based steering force still
      // acts while it drifts.
      float   enginePower    = (_ShipController.IsDead) ? 0 : EnginePower;
      float   rudderAngleOffset  = MaxRudderAngle * -rudder;

      float currentAngleDelta = rudderAngleOffset - _CurrentRudderAngle;
      // The result is 2 only when the current and target angles sit at opposite ends of the
      // clamped [-1..1] range, meaning each is at least one degree from centre on opposite sides.
      // The rudder then swings twice as fast.
      int rudderSpeedMultiplier = Mathf.Abs(Mathf.Clamp(_CurrentRudderAngle, -1, 1) - Mathf.Clamp(rudderAngleOffset, -1, 1)) == 2 ? 2 : 1;
      // The step is capped at the remaining gap so the rudder never overshoots; at 0.02 s per step
      // and speed 15 it moves 0.3 degrees, or 0.6 when crossing.
      float angleDelta = Mathf.Min(Time.fixedDeltaTime * RudderAngleSpeed * rudderSpeedMultiplier, Mathf.Abs(currentAngleDelta));
      _CurrentRudderAngle += Mathf.Sign(currentAngleDelta) * angleDelta;

      Vector3 rudderDirection = Quaternion.AngleAxis(_CurrentRudderAngle, transform.up) * transform.forward;

      // Avoids dividing by zero when the ship is at rest.
      Vector3 velocityNormal = (speed != 0) ? velocity / speed : Vector3.zero;

      // Angle of attack [-1..1]
      float attackAngle = Vector3.Dot(velocityNormal, transform.forward);
      float attackAngleLinear = attackAngle * throttle;
            
      float steerMagnitude      = Vector3.Dot(velocityNormal, rudderDirection);
      // Keeps only the part of the rudder direction perpendicular to the velocity; scaling by
      // speed squared makes the force vanish at rest.
      Vector3 steerDirection    = rudderDirection - velocityNormal * steerMagnitude;
      Vector3 steerAddingForce  = steerDirection * speed * speed * SteerSurface * Mathf.Sign(steerMagnitude);

      // This temporary decision tries to fix weird interactions between Force and Rudder when we a steering and stop
      if (throttle == 0 && speed < 1 && rudder != 0)
         throttle = 0.5f;

      // attackAngleLinear was computed before the throttle override above, so the override does
      // not affect reverseCoeff. With forward motion and negative throttle both coefficients
      // apply: 0.45*0.45 ≈ 0.2 of power.
      float reverseCoeff = (attackAngleLinear < 0f) ? ReverseCoeff : 1;
      float driveCoeff   = (throttle < 0) ? BreakingCoeff : 1;
      Vector3 enginePowerForce = transform.forward * throttle * enginePower * driveCoeff * reverseCoeff;
      Vector3 steerForce       = steerAddingForce;
      Vector3 totalForce   = enginePowerForce + steerForce;
      
      _Rigidbody.AddForceAtPosition(totalForce, EnginePivot.position);

      // Fancy Torque to make control feel greater
      float clampedSpeed = Mathf.Clamp(speedToForward, -1, 1);
      // The yaw torque scales with forward speed clamped to [-1..1], so it fades below 1 unit/s
      // and flips sign when moving astern.
      Vector3 additionalTorque = Vector3.up * RudderPosition * enginePower * clampedSpeed * TurnPowerCoeff;
      _Rigidbody.AddRelativeTorque(additionalTorque);
   }

   private void CollisionToBorder(Vector2 position)
   {
      // Needs at least two bound points, since the two nearest are read after sorting.
      int i = 0;
      _Bounds.ForEach(x =>
                            {
                               _Distances[i].Index = i;
                               _Distances[i].Distance = Vector2.Distance(position, x);
                               ++i;
                            });
      // Sorting by Distance (see DistanceToBound.CompareTo) puts the nearest bound first.
      _Distances.Sort();
      _Line.Add(_Bounds[_Distances[0].Index]);
      _Line.Add(_Bounds[_Distances[1].Index]);
      
      var dir = (_Line[0] - _Line[1]).normalized;
      var v = position - _Line[0];
      var len = Vector2.Dot(dir, v);
      // Projection onto the infinite line through the two points; height is then forced to zero.
      var newPos = len * dir + _Line[0];
      transform.position = new Vector3(newPos.x, 0, newPos.y);
      // Cleared so the next call again starts with exactly two points.
      _Line.Clear();
   }

   public class DistanceToBound : IComparable<DistanceToBound>
   {
      public int Index;
      public float Distance;
      
      public int CompareTo(DistanceToBound other)
      {
         return Distance.CompareTo(other.Distance);
      }
   }
}
