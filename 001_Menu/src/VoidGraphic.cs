/*
 * A UI Graphic that clears its mesh, so it draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoidGraphic : UnityEngine.UI.Graphic
{
    protected override void OnPopulateMesh( VertexHelper vh )
    {
        vh.Clear();
    }
}
