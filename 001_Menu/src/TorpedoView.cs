/*
 * Drives the torpedo aiming display around the parent ship: an aim direction indicator, an aim
 * fan, a hit fan, left and right bound fans, and target markers. Start takes the ShipController's
 * TorpedoController, and InitSegments sets colors, fills and angles for the four
 * TorpedoSegmentViews. While the owner is alive and armed with torpedoes, Update keeps the display
 * level at the ship's ground position, facing the ship's flattened forward. It points the aim fan
 * along the selected weapon's aim direction, hides the fan outside the side arcs, clips it where
 * it crosses an arc edge, and tints it by recharge and lock. Otherwise it hides every part.
 */
using UnityEngine;

public class TorpedoView : MonoBehaviour
{
    public Color EmptyColor;
    public Color ReloadColor;
    public Color ReadyColor;
    public Color BoundColor;
    public Color HitColor;

    public GameObject HitView;
    public GameObject AimDirView;
    public GameObject TargetsView;

    public TorpedoSegmentView AimSegment;
    public TorpedoSegmentView HitSegment;
    public TorpedoSegmentView LeftSegment;
    public TorpedoSegmentView RightSegment;

    public ShipController ShipController { get; private set; }
    public TorpedoController TorpedoController { get; private set; }

    void Start()
    {
        ShipController = GetComponentInParent<ShipController>();
        // A ShipController must exist in the parents, because Start reads it without a null check.
        TorpedoController = ShipController.TorpedoController;

        InitSegments();
    }

    void Update()
    {
        // With no controller, Update changes nothing and the display keeps its last state.
        if (TorpedoController != null)
        {
            if (TorpedoController.Owner.WeaponType == WeaponType.Torpedo && !TorpedoController.Owner.Dead)
            {
                Show();

                transform.position = Vector3.up * 0.1f + Vector3.Scale(TorpedoController.transform.position, new Vector3(1, 0, 1));
                transform.rotation = Quaternion.LookRotation(Vector3.Scale(TorpedoController.transform.forward, new Vector3(1, 0, 1)), Vector3.up);

                // With no selected weapon, only the aim fan is hidden; the rest of the display
                // stays visible.
                TorpedoWeapon primaryWeapon = TorpedoController.SelectedTorpedoWeapon;

                if (primaryWeapon != null)
                {
                    // The indicator follows the owner's raw aim direction, while the aim fan
                    // follows the direction the weapon reports.
                    AimDirView.transform.rotation = Quaternion.LookRotation(TorpedoController.Owner.AimDirection, Vector3.up);
                    AimSegment.transform.rotation = Quaternion.LookRotation(primaryWeapon.GetShipAimDirection(), Vector3.up);

                    // angle is the unsigned angle in degrees between the fan's centre and the
                    // ship's side axis, folded into 0..90 by Abs. Aiming straight to either side
                    // gives 0, and aiming straight ahead or behind gives 90.
                    float angle = (Mathf.Rad2Deg * Mathf.Acos(Mathf.Abs(Vector3.Dot(AimSegment.transform.forward, transform.right))));

                    // The fan shows only while its centre is within ViewAngle of the half side
                    // arc: SideAngle 90 and ViewAngle 20 allow angles below 65.
                    if (angle < TorpedoController.SideAngle / 2f + TorpedoController.ViewAngle)
                    {
                        // In that example, angles from 25 to 65 rebuild the clip. At 25 or less,
                        // the fan keeps the clip fractions and mesh from its last rebuild.
                        if (angle > TorpedoController.SideAngle / 2f - TorpedoController.ViewAngle)
                        {
                            // clipAngle is how many degrees the fan's far edge reaches past half
                            // the side-adjusted angle. With angle 45, ViewAngle 20 and
                            // SideAdjustedAngle 100, it is (45 + 10) - 50 = 5.
                            var clipAngle = (angle + TorpedoController.ViewAngle / 2f) - TorpedoController.SideAdjustedAngle / 2f;

                            // The aim's quadrant decides which edge is clipped. Front-right and
                            // back-left clip the minimum edge; front-left and back-right clip the
                            // maximum edge.
                            var sameSign = Mathf.Sign(Vector3.Dot(AimSegment.transform.forward, transform.right)) == Mathf.Sign(Vector3.Dot(AimSegment.transform.forward, transform.forward));

                            clipAngle /= TorpedoController.ViewAngle;
                            // Continuing the example, 5 / 20 = 0.25 and 0.5 - 0.25 = 0.25, so the
                            // fan keeps fractions -0.25..0.5 or -0.5..0.25.
                            clipAngle = 0.5f - clipAngle;
                            if (sameSign)
                            {
                                AimSegment.MinClipFraction = -clipAngle;
                                AimSegment.MaxClipFraction = 0.5f;
                            }
                            else
                            {
                                AimSegment.MaxClipFraction = clipAngle;
                                AimSegment.MinClipFraction = -0.5f;
                            }


                            // The mesh is rebuilt only when the clip changes; fill and color
                            // changes need only RefreshMaterial.
                            AimSegment.RefreshMesh();
                        }

                        AimSegment.gameObject.SetActive(true);
                        // Fill is the inverse of NormalizedRechargeTime: 0.3 gives 0.7, and 0
                        // gives a full fan.
                        AimSegment.Fill = 1 - primaryWeapon.NormalizedRechargeTime;
                        // ReadyColor needs both a fill of exactly 1 and a lock on the target; any
                        // other case uses ReloadColor.
                        AimSegment.FillColor = AimSegment.Fill == 1f && primaryWeapon.LockedAtTarget ? ReadyColor : ReloadColor;

                        AimSegment.RefreshMaterial();
                    }
                    else
                    {
                        AimSegment.gameObject.SetActive(false);
                    }
                }
                else
                {
                    AimSegment.gameObject.SetActive(false);
                }
            }
            else
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// AimSegment is left out here, because Update decides its visibility separately.
    /// </summary>
    void Show()
    {
        HitView.SetActive(true);
        AimDirView.SetActive(true);
        TargetsView.SetActive(true);
        LeftSegment.gameObject.SetActive(true);
        RightSegment.gameObject.SetActive(true);
    }

    void Hide()
    {
        HitView.SetActive(false);
        AimDirView.SetActive(false);
        TargetsView.SetActive(false);
        AimSegment.gameObject.SetActive(false);
        LeftSegment.gameObject.SetActive(false);
        RightSegment.gameObject.SetActive(false);
    }

    void InitSegments()
    {
        if (TorpedoController != null)
        {
            AimSegment.MainColor = EmptyColor;
            AimSegment.FillColor = ReloadColor;
            // The aim fan starts a quarter full until Update sets its fill from the recharge.
            AimSegment.Fill = 0.25f;

            HitSegment.MainColor = HitColor;
            HitSegment.FillColor = HitColor;
            HitSegment.Fill = 0;

            LeftSegment.MainColor = BoundColor;
            LeftSegment.FillColor = BoundColor;
            LeftSegment.Fill = 0;

            RightSegment.MainColor = BoundColor;
            RightSegment.FillColor = BoundColor;
            RightSegment.Fill = 0;

            // The aim and hit fans span ViewAngle. The bound fans span SideAdjustedAngle, the same
            // width Update uses for clipping.
            AimSegment.Angle = TorpedoController.ViewAngle;
            HitSegment.Angle = TorpedoController.ViewAngle;
            LeftSegment.Angle = TorpedoController.SideAdjustedAngle;
            RightSegment.Angle = TorpedoController.SideAdjustedAngle;

            // Only materials are refreshed here; the meshes come from each segment's own
            // RefreshMesh.
            AimSegment.RefreshMaterial();
            HitSegment.RefreshMaterial();
            LeftSegment.RefreshMaterial();
            RightSegment.RefreshMaterial();
        }
    }
}
