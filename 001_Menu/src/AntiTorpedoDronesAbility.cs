/*
 * Runs a pool of anti-torpedo drones through an AntiTorpedoDroneController that the ability
 * creates once and reuses. Start builds the pool, activation resets the caught drones and launches
 * them, deactivation lands them, and each simulation step drives the controller.
 */
using UnityEngine;

public class AntiTorpedoDronesAbility : Ability
{
    public float DetectionDistance;
    public int DronesCount;
    public float DroneSpeed;
    public float DroneAcceleration;
    public float DestoryDistance;
    public Drone DronePrefab;

    private AntiTorpedoDroneController _DroneController;

    public override AbilityType Type
    {
        get { return AbilityType.AntiTorpedoDrones; }
    }

    protected override void StartAbility()
    {
        // Created only on the first start and then kept, so later starts reuse the same controller
        // and only rebuild its pool.
        if (_DroneController == null)
        {
            _DroneController = new AntiTorpedoDroneController(Owner, this);
        }
        _DroneController.CreateDronePool();
    }

    protected override void ActivateEffect()
    {
        _DroneController.ResetChachDrones();
        _DroneController.ActivateDrones();
    }

    protected override void DeactivateEffect()
    {
        _DroneController.LandingDrones();
    }

    protected override void Simulate(float time)
    {
        base.Simulate(time);
        if (_DroneController != null)
        {
            _DroneController.Simulate(time);
            // Only the local player's ship decides to abort; other clients only simulate the
            // drones.
            if (!Owner.IsLocalPlayerShip)
            {
                return;
            }
            // The ability ends early once no active drones remain while it is applied.
            if (State == AbilityState.Applied &&
                _DroneController.ActiveDrones.Count <= 0)
            {
                AbortAbility();
            }
        }
    }
}
