/*
 * Sets the world rotation to identity in Start and, when ResetEachFrame is set, again every
 * Update, so the object stays unrotated under a rotating parent.
 */
using UnityEngine;

namespace Tools.UI
{
    public class ResetRotation : MonoBehaviour
    {
        public bool ResetEachFrame;

        void Start()
        {
            transform.rotation = Quaternion.identity;
        }

        void Update()
        {
            if (ResetEachFrame)
            {
                transform.rotation = Quaternion.identity;
            }
        }
    }
}
