/*
 * Effect kinds: None, Big, Small and Torpedo.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public enum EffectType
{
    None,

    Big,
    Small,
    Torpedo,
}
