/*
 * Launches AbilityLevel × 2 heal drones from this position, a quarter second apart, then waits for
 * the ability to end and deactivates; each drone handles its own exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealEffect : VisualEffect
{
    public HealAbility Target { get; set; }

    protected override IEnumerator PlayTask()
    {

        for (int i = 0; i < Target.AbilityLevel * 2; i++)
        {
            var drone = VisualEffect.GetEffect<HealDroneEffect>("HealDroneEffect");
            drone.transform.position = transform.position;
            drone.Target = Target;
            drone.Play();

            yield return new WaitForSeconds(0.25f);
        }

        yield return new WaitUntil(() => !Target.Active);

        gameObject.SetActive(false);
    }
}
