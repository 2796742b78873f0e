/*
 * Highlights child throttle arrows each frame from the parent ThrottleAxis value. The forward host
 * lights arrows from the end of its list, and the reverse host lights its first arrow only.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThrottleArrowHost : MonoBehaviour
{
    public bool PositiveValues;

    private ThrottleAxis _ThrottleAxis;
    private List<ThrottleArrow> _ThrottleArrows;

    private void Start()
    {
        _ThrottleAxis = GetComponentInParent<ThrottleAxis>();
        _ThrottleArrows = new List<ThrottleArrow>();
        GetComponentsInChildren(_ThrottleArrows);
    }

    private void Update()
    {
        if (_ThrottleAxis != null)
        {
            var value = _ThrottleAxis.Value;
            if (PositiveValues)
            {
                for (var i = 0; i < _ThrottleArrows.Count; i++)
                {
                    // With value v the last v + 1 arrows light up: four arrows and value 2 light
                    // arrows 1 to 3, value 0 lights only the last one, and any negative value
                    // lights none.
                    _ThrottleArrows[i].SetHighlight(i >= _ThrottleArrows.Count - 1 - value);
                }
            }
            else
            {
                // Any negative throttle lights the single reverse arrow.
                _ThrottleArrows[0].SetHighlight(value < 0);
            }
        }
    }
}
