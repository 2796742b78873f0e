using UnityEngine;

/// <summary>
/// PlacementId must be the same string as the rewarded placement set in the dashboard.
/// </summary>
public class AdvertisementHelper : MonoBehaviour
{
    // Placement IDs from the Unity dashboard
    public const string PlacementId = "rewardedVideo";
}
