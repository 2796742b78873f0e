/*
 * Base marker payload: the world position that every provider reports for its widget.
 */
using UnityEngine;

namespace UI.MiniMap
{
    public class MiniMapMarkerData
    {
        public Vector3 WorldPosition;
    }
}
