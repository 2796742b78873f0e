/*
 * Singleton that holds a minimap texture assigned in the inspector.
 */
using UnityEngine;

public class BakedData : SingletonBehaviour<BakedData>
{
    public Texture2D MinimapTexture;
}
