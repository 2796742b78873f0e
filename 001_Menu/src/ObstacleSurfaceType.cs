/// <summary>
/// Obstacle surface kinds: Snow or Ground.
/// </summary>
public enum ObstacleSurfaceType
{
    Snow,
    Ground,
}
