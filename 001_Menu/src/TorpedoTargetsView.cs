/*
 * Keeps one child marker per entry in the parent TorpedoController's HitPositions and turns each
 * marker toward its hit position on the ground plane. Update creates markers from the
 * TorpedoTargetView prefab whenever there are more entries than markers. It never destroys markers
 * and deactivates those beyond the current count.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class TorpedoTargetsView : MonoBehaviour
{
    public GameObject TorpedoTargetView;

    TorpedoController _TorpedoController;
    List<GameObject> _TargetViews;

    private void Start()
    {
        _TargetViews = new List<GameObject>();
        _TorpedoController = GetComponentInParent<TorpedoController>();
    }

    private void Update()
    {
        if (_TorpedoController != null)
        {
            // The count is read before the loop, so markers and entries are matched by index
            // within a frame.
            var hitCount = _TorpedoController.HitPositions.Count;

            while (hitCount > _TargetViews.Count)
                AddTargetView();

            for (int i = 0; i < _TargetViews.Count; i++)
            {
                if (i < hitCount)
                {
                    _TargetViews[i].SetActive(true);
                    // Entries are paired with markers by enumeration index, and each entry's Value
                    // is taken as a world position relative to this view.
                    var hitPos = _TorpedoController.HitPositions.ElementAt(i).Value - transform.position;
                    // Zeroing y limits each marker to turning about the vertical axis.
                    hitPos.y = 0;
                    _TargetViews[i].transform.rotation = Quaternion.LookRotation(hitPos, Vector3.up);
                }
                else
                {
                    _TargetViews[i].SetActive(false);
                }
            }
        }
    }

    void AddTargetView()
    {
        var obj = Instantiate(TorpedoTargetView, transform);
        // Every marker sits at this object's origin, and markers differ only in rotation.
        obj.transform.localPosition = Vector3.zero;
        _TargetViews.Add(obj);
    }
}
