/// <summary>
/// Which transform parts to serialize: position, rotation, scale, position with rotation, or all.
/// </summary>
public enum OnSerializeTransform
{
    OnlyPosition,

    OnlyRotation,

    OnlyScale,

    PositionAndRotation,

    All
}
