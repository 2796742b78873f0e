using System.Collections;
using UnityEngine;

/// <summary>
/// Shimmer that stays on the hidden ship while its invisibility ability is active.
/// </summary>
public class InvisibilityEffect : VisualEffect
{
    public InvisibileAbility Target { get; set; }

    protected override IEnumerator PlayTask()
    {
        while (Target.Active)
        {
            transform.position = Target.Owner.transform.position;
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
