/*
 * Positions and colors the rocket aiming display around the parent RocketController's ship. Start
 * finds the controller, and InitViews sets the aim and hit segment colors and radii, builds their
 * meshes, and scales the min and max range rings. Each Update shows the display while the owner is
 * alive and armed with rockets. It keeps the display flat at the ship's ground position, moves the
 * aim segment to the owner's aim point, and tints it by reload progress. Otherwise, or when no
 * controller was found, it hides every part.
 */
using UnityEngine;

public class RocketView : MonoBehaviour
{
    public Color EmptyColor;
    public Color ReloadColor;
    public Color ReadyColor;
    public Color BoundColor;
    public Color HitColor;

    public RocketHitView RocketHitView;
    public RocketSegmentView AimView;
    public RocketSegmentView HitView;
    public RocketGhostView GhostView;

    public Transform MinRadius;
    public Transform MaxRadius;

    public RocketController RocketController { get; private set; }


    void Start()
    {
        RocketController = GetComponentInParent<RocketController>();

        InitViews();
    }

    void Update()
    {
        if (RocketController != null)
        {
            if (RocketController.Owner.WeaponType == WeaponType.Rocket && !RocketController.Owner.Dead)
            {
                Show();

                // Projecting the position onto the ground and using an identity rotation keeps the
                // display level and unrotated, 0.1 above the ground, whatever the ship's height or
                // tilt.
                transform.position = Vector3.up * 0.1f + Vector3.Scale(RocketController.transform.position, new Vector3(1, 0, 1));
                transform.rotation = Quaternion.identity;

                AimView.transform.position = RocketController.Owner.AimPosition + Vector3.up * 0.025f;
                // LookRotation points the aim segment's forward from the aim point back toward the
                // display centre.
                AimView.transform.rotation = Quaternion.LookRotation(transform.position - AimView.transform.position, Vector3.up);

                // ReloadProgress drives the fill. At 1 or more, both colors switch to ReadyColor;
                // at 0.6 the segment shows a ReloadColor outline with an EmptyColor fill.
                AimView.FillAmmount = RocketController.ReloadProgress;
                if (AimView.FillAmmount >= 1)
                {
                    AimView.MainColor = ReadyColor;
                    AimView.FillColor = ReadyColor;
                }
                else
                {
                    AimView.MainColor = ReloadColor;
                    AimView.FillColor = EmptyColor;
                }

                // Color and fill changes reach the shader only through RefreshMaterial.
                AimView.RefreshMaterial();
            }
            else
            {
                Hide();
            }
        }
        else
        {
            Hide();
        }
    }

    void Show()
    {
        // HitView is not shown here, although Hide turns it off.
        AimView.gameObject.SetActive(true);
        GhostView.gameObject.SetActive(true);
        MinRadius.gameObject.SetActive(true);
        MaxRadius.gameObject.SetActive(true);
        RocketHitView.gameObject.SetActive(true);
    }

    void Hide()
    {
        HitView.gameObject.SetActive(false);
        AimView.gameObject.SetActive(false);
        GhostView.gameObject.SetActive(false);
        MinRadius.gameObject.SetActive(false);
        MaxRadius.gameObject.SetActive(false);
        RocketHitView.gameObject.SetActive(false);
    }
    
    void InitViews()
    {
        // Without a controller, the segments and rings keep their inspector values.
        if (RocketController != null)
        {
            AimView.MainColor = ReloadColor;
            AimView.FillColor = EmptyColor;

            HitView.MainColor = HitColor;
            HitView.FillColor = HitColor;

            // Both segments use the controller's rocket radius, which RocketGhostView also uses
            // for its ghost.
            AimView.Radius = RocketController.RocketRadius;
            HitView.Radius = RocketController.RocketRadius;

            AimView.RefreshMesh();
            AimView.RefreshMaterial();

            HitView.RefreshMesh();
            HitView.RefreshMaterial();

            // The ring transforms are scaled uniformly by the controller's minimum and maximum
            // distances.
            MinRadius.localScale = Vector3.one * RocketController.MinDistance;
            MaxRadius.localScale = Vector3.one * RocketController.MaxDistance;
        }
    }
}
