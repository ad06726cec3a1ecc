/*
 * Draws one Unity gizmo of the chosen shape at a point with the given color, where size is the
 * cube's edge length and the sphere's diameter. For example, a size of 2 draws a cube with edges
 * of 2 or a sphere of radius 1. Any other GizmoType value draws nothing.
 */
namespace ExitGames.Client.GUI
{
	using UnityEngine;


    public class GizmoTypeDrawer
    {
        public static void Draw(Vector3 center, GizmoType type, Color color, float size)
        {
            Gizmos.color = color;
            switch (type)
            {
                case GizmoType.Cube:
                    Gizmos.DrawCube(center, Vector3.one * size);
                    break;
                case GizmoType.Sphere:
                    Gizmos.DrawSphere(center, size * 0.5f);
                    break;
                case GizmoType.WireCube:
                    Gizmos.DrawWireCube(center, Vector3.one * size);
                    break;
                case GizmoType.WireSphere:
                    Gizmos.DrawWireSphere(center, size * 0.5f);
                    break;
            }
        }
    }
}
