/*
 * Declares an empty subclass of SecondaryWeapon with no members of its own.
 */
using UnityEngine;

public class AntiTorpedoWeapon : SecondaryWeapon
{
}
