/*
 * Temporarily multiplies the owner's engine power by one plus AccelerationAmmount and puts the
 * saved value back when the effect ends.
 */
using UnityEngine;

public class AccelerateAbility : Ability
{
    public float AccelerationAmmount = .25f;
    private float _NormalEnginePower;
    
    public override AbilityType Type
    {
        get { return AbilityType.Accelerate; }
    }

    protected override void StartAbility()
    {
        // Saved at start, so DeactivateEffect restores EnginePower as it stood then: 100 becomes
        // 125 with the default 0.25 and returns to 100.
        _NormalEnginePower = Owner.MovementController.EnginePower;
    }
    
    protected override void ActivateEffect()
    {
        Owner.MovementController.EnginePower *= 1f + AccelerationAmmount;
    }

    protected override void DeactivateEffect()
    {
        Owner.MovementController.EnginePower = _NormalEnginePower;
    }
}
