/*
 * Sets the fill amount of the Image on the same object; calls made before Start has found the
 * Image, or with no Image present, are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tools.UI
{
    public class FilledImage : MonoBehaviour, IFilledElement
    {
        protected Image Image;

        protected virtual void Start()
        {
            Image = GetComponent<Image>();
        }

        public void SetFill(float fill)
        {
            if (Image == null)
            {
                return;
            }

            Image.fillAmount = fill;
        }
    }
}
