/*
 * A rail that reports the midpoint Z of its first two children.
 */
using UnityEngine;

public class ViewRail : BaseRail
{
	public float GetMidPointOffset()
	{
		var firstRailPoint = transform.GetChild(0);
		var secondRailPoint = transform.GetChild(1);
		// Example: child z values 2 and 6 give 4; the rail needs at least two children.
		var midPointZ = (firstRailPoint.localPosition.z + secondRailPoint.localPosition.z) / 2f;
		return midPointZ;
	}
}
