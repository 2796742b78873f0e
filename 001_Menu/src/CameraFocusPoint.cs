/*
 * Keeps a static list of every enabled CameraFocusPoint, each carrying a Weight from 0 to 1 for
 * code that reads the list. A component joins the list when enabled and leaves it when disabled.
 */
using UnityEngine;
using System.Collections.Generic;
//--------------------------------------------------------------------------------------------
public class CameraFocusPoint: MonoBehaviour
{
    //----------------------------------------------------------------------------------------
    #region Inspector variables
    [Range (0, 1)]
    public float Weight = 0.25f;
    #endregion
    //----------------------------------------------------------------------------------------
    public static List<CameraFocusPoint> CameraFocusPoints { get { return _CameraFocusPoints; } }
    //----------------------------------------------------------------------------------------
    private static List<CameraFocusPoint> _CameraFocusPoints = new List<CameraFocusPoint>();

    /// <summary>
    /// Destroying a component disables it first, so destroyed points also leave the shared list,
    /// which lives across scenes.
    /// </summary>
    private void OnEnable()
    {
        _CameraFocusPoints.Add(this);
    }

    private void OnDisable()
    {
        _CameraFocusPoints.Remove(this);
    }
}
