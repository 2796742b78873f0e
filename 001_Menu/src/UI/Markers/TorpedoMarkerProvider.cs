/*
 * Feeds a torpedo's marker. The marker is visible only while the object is active, has a
 * TorpedoProjectile and lies in the camera's view. Its data is a point 0.1 units above the torpedo
 * and the team of the projectile's damage instigator.
 */
using UnityEngine;

namespace UI.Markers
{
  public class TorpedoMarkerProvider : MarkerProvider<TorpedoMarkerWidget, TorpedoMarkerData>
  {
    private TorpedoProjectile _Torpedo;

    private void Start()
    {
      _Torpedo = GetComponent<TorpedoProjectile>();
    }

    public override bool GetVisibility()
    {
      return _Torpedo != null &&
          gameObject.activeInHierarchy &&
          CameraArm.Instance.InView(transform.position);
    }

    protected override void RefreshData(TorpedoMarkerData data)
    {
      data.WorldPosition = transform.position + Vector3.up * 0.1f;
      data.TeamIndex = _Torpedo.ProjectileDamage.Instigator.TeamIndex;
    }
  }
}
