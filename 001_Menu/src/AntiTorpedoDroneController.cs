/*
 * Manages the pool of drones that intercept torpedoes for an anti-torpedo ability. Drones are
 * created once into a cache and moved to the active list when the ability fires. While the ability
 * is applied they are assigned to nearby torpedoes, and they return to the cache once it is ready
 * again. FolowingTorpedoes stops a torpedo from being assigned twice until the next activation
 * clears it. DroneFree gives a drone a new curved path to a random point near the ship.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class AntiTorpedoDroneController
{
    public readonly List<Drone> ActiveDrones = new List<Drone>();
    public readonly List<Drone> CacheDrones = new List<Drone>();
    public readonly HashSet<TorpedoProjectile> FolowingTorpedoes = new HashSet<TorpedoProjectile>();

    public AntiTorpedoDroneController(ShipController owner, AntiTorpedoDronesAbility ability)
    {
        Owner = owner;
        Ability = ability;
        // Spreads the activation delay across the drones: a delay of 2 with 4 drones gives 0.5
        // each. Zero drones gives 0 instead of dividing by zero.
        TakeOffTime = Ability.DronesCount > 0 ? Ability.ActivatedDelayTime / Ability.DronesCount : 0;
    }

    public ShipController Owner { get; private set; }
    public AntiTorpedoDronesAbility Ability { get; private set; }
    public float TakeOffTime { get; private set; }

    public void CreateDronePool()
    {
        // Builds the pool only when the cache is empty, so repeated calls do not duplicate drones.
        if (CacheDrones.IsNullOrEmpty())
        {
            for (var i = 0; i < Ability.DronesCount; i++)
            {
                var drone = Object.Instantiate(Ability.DronePrefab, Ability.transform);
                drone.Ability = Ability;
                drone.Owner = Owner;
                drone.Controller = this;
                CacheDrones.Add(drone);
                drone.Active(false);
            }
        }
    }

    public void ActivateDrones()
    {
        // Tops the active list up to DronesCount from the cache; Last throws if the cache runs out
        // first.
        while (ActiveDrones.Count < Ability.DronesCount)
        {
            var drone = CacheDrones.Last();
            CacheDrones.Remove(drone);
            ActiveDrones.Add(drone);

            drone.transform.position = Owner.transform.position;
            drone.Active(true);
            drone.Ready();
        }

        FolowingTorpedoes.Clear();
    }

    public void ResetChachDrones()
    {
        foreach (var drone in CacheDrones)
        {
            drone.IsTookOff = false;
        }
    }

    public void LandingDrones()
    {
        ActiveDrones.ForEach(x => x.LandingToShip());
    }

    public void Simulate(float time)
    {
        if (Ability.State == AbilityState.Applied)
        {
            foreach (var torped in TorpedoProjectile.ActiveTorpedoes)
            {
                if(FolowingTorpedoes.Contains(torped))
                    continue;

                var dist = Vector3.Distance(Owner.transform.position, torped.transform.position);
                if (dist <= Ability.DetectionDistance)
                {
                    // If no drone is free, no later torpedo can be assigned this frame either, so
                    // the scan stops.
                    var freeDrones = ActiveDrones.FindAll(x => x.State != Drone.DroneState.Actack);
                    if (freeDrones.Count == 0)
                        break;

                    Drone nearestDrone = null;
                    var minDist = float.PositiveInfinity;
                    foreach (var freeDron in freeDrones)
                    {
                        var mag = (torped.transform.position - freeDron.transform.position).magnitude; ;
                        // Keeps the free drone closest to the torpedo.
                        if (nearestDrone == null || mag < minDist)
                        {
                            nearestDrone = freeDron;
                            minDist = mag;
                        }
                    }

                    if (nearestDrone != null)
                    {
                        FolowingTorpedoes.Add(torped);
                        nearestDrone.SetTarget(torped);
                    }
                }
            }
        }

        // Once the ability is ready again, every active drone goes back into the cache, lands and
        // is deactivated.
        if (!ActiveDrones.IsNullOrEmpty() && Ability.State == AbilityState.Ready)
        {
            ActiveDrones.ForEach(x =>
            {
                CacheDrones.Add(x);
            });
            ActiveDrones.Clear();

            CacheDrones.ForEach(x => x.LandingToShip());

            foreach(var drone in CacheDrones)
            {
                drone.Active(false);
            }
        }

        foreach (var drone in ActiveDrones)
        {
            drone.Simulate(time);
        }
        // Dead drones are dropped here and end up in neither list.
        ActiveDrones.RemoveAll(x => x.State == Drone.DroneState.Dead);
    }

    public void DroneFree(Drone drone)
    {
        var pos = drone.transform.localPosition;
        var pos2D = new Vector2(pos.x, pos.z);
        Vector2 targetPos;

        var newPointDist = 0f;
        var tryCount = 0;
        var hardAngle = true;
        Vector3[] path = null;

        // Retries up to 20 times until the point is at least half the detection distance away and
        // the angle is not too sharp. The first pass always runs because hardAngle starts true,
        // and after 20 failures the last path is used anyway.
        while (tryCount < 20 && (newPointDist < Ability.DetectionDistance/2 || hardAngle))
        {
            targetPos = GetRandomPointInCircle(Ability.DetectionDistance);
            newPointDist = (pos2D - targetPos).magnitude;
            var targetV3 = new Vector3(targetPos.x, drone.FlyHeight, targetPos.y);
            path = GenerateSpline(drone.transform, targetV3);
            var dist1 = (path[0] - path[2]).magnitude;
            var dist2 = (path[0] - path[3]).magnitude;
            var dist3 = (path[3] - path[2]).magnitude;

            // The law of cosines on the triangle formed by the start, the target and the target's
            // control point gives the angle at the target, in radians. Above 2 the path counts as
            // too sharp.
            var angle = Mathf.Acos((dist2 * dist2 + dist3 * dist3 - dist1 * dist1) / (2 * dist2 * dist3));
            hardAngle = angle > 2;
            tryCount++;
        }

        drone.SetPathForNewTarget(path);
    }

    private Vector2 GetRandomPointInCircle(float radius)
    {
        // Scales a point from the unit disc by a random factor between half and the full radius,
        // so the point lies within radius of the ship's origin in local space.
        return Random.insideUnitCircle * Random.Range(radius / 2, radius);
    }

    private Vector3[] GenerateSpline(Transform dronTransform, Vector3 targetPoint)
    {
        var pointAhead = dronTransform.forward + dronTransform.position;
        // Converts the drone's heading into the owner's local space, where all path points are
        // expressed.
        var localForward = Owner.transform.InverseTransformPoint(pointAhead) - dronTransform.localPosition;
        var n = localForward.normalized;

        var p1 = dronTransform.localPosition;
        var p2 = n * 4 + dronTransform.localPosition;

        // Both inner control points sit 4 units along the drone's current heading, one from the
        // start and one from the target.
        var p3 = n * 4 + targetPoint;
        var p4 = targetPoint;

        return new[] { p1, p2, p3, p4 };
    }
}
