/*
 * Drives one ability button. After the base setup it waits until the local ship's abilities are
 * ready, shows this ability's preview, and wires the click to apply the ability, playing one sound
 * on success and another on refusal. The base class then polls GetProgress and GetColor each frame
 * to fill and tint the button.
 */
using System.Collections;
using System.Collections.Generic;
using Audio;
using Tools.UI;
using UnityEngine;
using UnityEngine.UI;

public class AbilityButton : ColorizedButton
{
    public Ability Ability { get;  set; }

    protected override IEnumerator Initialize()
    {        
        yield return base.Initialize();

        yield return new WaitUntil(() => LocalPlayerShip.AbilityController.AbilitiesInitialized);

        GetComponentInChildren<AbilityPreview>().SetSelectedAbility(Ability.Type);

        GetComponent<Button>().onClick.AddListener(() =>
        {
            if (Ability != null)
            {
                if (Ability.Apply())
                {
                    AudioSystem.PlaySound2D("ActivateAbility", false, false);
                }
                else
                {
                    AudioSystem.PlaySound2D("Negative", false, false);
                }
            }
        });

        Initialized = true;
    }

    protected override float GetProgress()
    {
        float progress = 1;

        if (Ability.State == AbilityState.Recharging)
        {
            // A normalized recharge time of 0.25 gives a fill of 0.75.
            progress = 1 - Ability.NormalizedRechargeTime;
        }
        if (Ability.State == AbilityState.Applied)
        {
            progress = Ability.NormalizedActiveTime;
        }

        return progress;
    }

    protected override Color GetColor()
    {
        // An exact progress of 1 picks the inactive colour before the state is checked. Below
        // that, an applied ability gets the active colour and any other state gets the recharge
        // colour.
        return Progress == 1 ? InactiveColor : Ability.State == AbilityState.Applied ? ActiveColor : RechargeColor;
    }
}
