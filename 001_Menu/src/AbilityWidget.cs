/*
 * Creates one AbilityButton per ability of the local player's ship once that ship and its
 * abilities exist, placing each under a matching child of this object. It deactivates itself when
 * the ship has no abilities.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityWidget : MonoBehaviour
{
    public AbilityButton AbilityButton;

    private bool _Initialized;


    private void OnEnable()
    {
        StartCoroutine(Initialize());
    }


    private IEnumerator Initialize()
    {
        if (_Initialized)
        {
            yield break;
        }

        yield return new WaitUntil(() => ShipController.LocalPlayerShip != null && ShipController.LocalPlayerShip.AbilityController.AbilitiesInitialized);

        AbilityController abilityController = ShipController.LocalPlayerShip.AbilityController;

        if (abilityController.Abilities.Count == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // Child i must exist for each ability index. Button i is parented to it and given the
            // ability of that type.
            for (int i = 0; i < abilityController.Abilities.Count; i++)
            {
                Transform buttonTransform = transform.GetChild(i);

                AbilityButton addedAbilityButton = Instantiate(AbilityButton, buttonTransform);
                addedAbilityButton.Ability = abilityController.GetAbility(abilityController.Abilities[i].Type);
            }

            // This is set only after the buttons are made, so a later enable skips creating them
            // again.
            _Initialized = true;
        }
    }
}
