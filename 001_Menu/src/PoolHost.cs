/// <summary>
/// Scene object that parents the level's pooled projectiles and effects, so they go with the level.
/// </summary>
public class PoolHost : SingletonBehaviour<PoolHost>
{
}
