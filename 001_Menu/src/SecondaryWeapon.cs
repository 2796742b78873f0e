/*
 * Declares an abstract MonoBehaviour base with no members, which the anti-air, anti-ship and
 * anti-torpedo weapon classes extend.
 */
using UnityEngine;

public abstract class SecondaryWeapon : MonoBehaviour
{
}
