/*
 * Hides the owning ship while the ability is applied and shows it again when the ability ends.
 * Each frame in the applied phase, it aborts if another of the owner's abilities is active or if a
 * living enemy ship can reach the owner within DetectionDistance.
 */
using System.Linq;
using UnityEngine;

public class InvisibileAbility : Ability
{
    public override AbilityType Type
    {
        get { return AbilityType.Invisibility; }
    }
    
    public float DetectionDistance;

    protected override void StartAbility()
    {
        var effect = VisualEffect.GetEffect<InvisibilityEffect>("InvisibilityEffect");
        effect.Target = this;
        effect.Play();
    }

    protected override void ActivateEffect()
    {
        Owner.SetVisible(false);
    }

    protected override void DeactivateEffect()
    {
        Owner.SetVisible(true);
    }

    protected override void Simulate(float time)
    {
        base.Simulate(time);

        if (State == AbilityState.Applied)
        {
            if (CheckOtherAbility() || CheckDetected())
                AbortAbility();
        }
    }

    public bool CheckDetected(float additionalDistance = 0)
    {
        // additionalDistance widens the check, so callers can ask whether the ship would be
        // detected at a larger range.
        var detectionDistance = DetectionDistance + additionalDistance;
        return ShipController.ActiveShips.Any(a => 
            !a.Dead && a.TeamIndex != Owner.TeamIndex && a.CheckReachability(Owner, detectionDistance));
    }

    private bool CheckOtherAbility()
    {
        // Any other active ability breaks invisibility, whichever phase that ability is in.
        if (Owner.AbilityController.Abilities.Any(a => a != this && a.Active))
            return true;
        return false;
    }
}
