/*
 * In Start, flips the sign of each local scale axis whose world scale is negative, so the object
 * ends up unmirrored; lossy x -2 turns local x 1 into -1.
 */
using UnityEngine;

namespace Tools.UI
{
    public class ResetInverseScale : MonoBehaviour
    {
        void Start()
        {
            Vector3 mask = transform.lossyScale;
            transform.localScale = Vector3.Scale(transform.localScale, new Vector3(Mathf.Sign(mask.x), Mathf.Sign(mask.y), Mathf.Sign(mask.z)));
        }
    }
}
