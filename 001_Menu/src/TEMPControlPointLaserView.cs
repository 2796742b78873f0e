/*
 * Tints a LineRenderer by which team holds the parent control point, relative to the local
 * player's ship, and fades toward that tint over time.
 */
using UnityEngine;

public class TEMPControlPointLaserView : MonoBehaviour
{
    public Color AliedColor;
    public Color HostileColor;
    public Color NeutralColor;
    private ControlPoint _Owner;
    private LineRenderer _LineRenderer;

    private void Start()
    {
        _Owner = GetComponentInParent<ControlPoint>();
        _LineRenderer = GetComponent<LineRenderer>();
    }

    private void Update()
    {
        Color endColor = GetColor();

        Color startColor = endColor;
        startColor.a = 0;

        // Lerp by deltaTime closes a fraction of the remaining gap each frame, about 1.7 percent
        // at 60 fps. The start moves toward the team colour and the end toward the same colour at
        // zero alpha.
        _LineRenderer.startColor = Color.Lerp(_LineRenderer.startColor, endColor, Time.deltaTime);
        _LineRenderer.endColor = Color.Lerp(_LineRenderer.endColor, startColor, Time.deltaTime);
    }

    private Color GetColor()
    {
        // A team index of 0 or less, or no local ship, counts as neutral.
        if (_Owner.OwnerTeam <= 0 || ShipController.LocalPlayerShip == null)
        {
            return NeutralColor;
        }

        if (_Owner.OwnerTeam == ShipController.LocalPlayerShip.TeamIndex)
        {
            return AliedColor;
        }

        return HostileColor;
    }
}
