using UnityEngine;

/// <summary>
/// Bloom settings of the menu camera; MenuPostProcessController keeps a buffer for it but runs no
/// bloom pass.
/// </summary>
public class BloomModule : MonoBehaviour
{
}
