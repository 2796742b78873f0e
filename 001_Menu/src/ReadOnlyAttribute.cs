using UnityEngine;

/// <summary>
/// Shows a field in the inspector without letting it be edited; code or OnValidate sets it.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
