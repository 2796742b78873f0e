/*
 * On pressing T, fetches the invisibility visual effect, targets it at the ship's invisibility
 * ability and plays it.
 */
using UnityEngine;

public class TEMPEffectTest : MonoBehaviour
{
    public ShipController ShipController;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            InvisibilityEffect effect = VisualEffect.GetEffect<InvisibilityEffect>("InvisibilityEffect");

            effect.Target = ShipController.AbilityController.GetAbility<InvisibileAbility>();
            effect.Play();
        }
    }
}
