using UnityEngine;

/// <summary>
/// Edits a Vector2 as a min..max range inside [Min, Max] in the inspector.
/// </summary>
public class IntervalAttribute : PropertyAttribute
{
    public readonly float Min;
    public readonly float Max;

    public IntervalAttribute(float min, float max)
    {
        Min = min;
        Max = max;
    }
}
