/*
 * Makes the Image on this object ignore hits on pixels whose alpha is below AlphaThreshold, set
 * once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tools.UI
{
    public class ImageAlphaHit : MonoBehaviour
    {
        [Range(0.0f, 1.0f)]
        public float AlphaThreshold = 0.5f;

        void Start()
        {
            GetComponent<Image>().alphaHitTestMinimumThreshold = AlphaThreshold;
        }
    }
}
