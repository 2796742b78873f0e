/*
 * Draws one Unity gizmo of the chosen shape at a point in the given color. Cubes take size as the
 * full edge length and spheres as the diameter. Any other GizmoType value draws nothing, but
 * Gizmos.color is still changed.
 */
using UnityEngine;

namespace ExitGames.Client.GUI
{
    public class GizmoTypeDrawer
    {
        public static void Draw(Vector3 center, GizmoType type, Color color, float size)
        {
            Gizmos.color = color;
            switch (type)
            {
                case GizmoType.Cube:
                    Gizmos.DrawCube(center, Vector3.one*size);
                    break;
                case GizmoType.Sphere:
                    // DrawSphere takes a radius, so the size is halved: size 2 gives radius 1,
                    // which matches the width of a cube drawn with size 2.
                    Gizmos.DrawSphere(center, size*0.5f);
                    break;
                case GizmoType.WireCube:
                    Gizmos.DrawWireCube(center, Vector3.one*size);
                    break;
                case GizmoType.WireSphere:
                    Gizmos.DrawWireSphere(center, size*0.5f);
                    break;
            }
        }
    }
}
