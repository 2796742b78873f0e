/*
 * Declares a rail type that adds nothing of its own to BaseRail.
 */
using UnityEngine;

public class AimRail : BaseRail
{
}
