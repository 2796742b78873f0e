/*
 * Forwards a color to the Image on the same object; SetColor does nothing before Start has fetched
 * the Image, or when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tools.UI
{
    public class ColoredImage : MonoBehaviour, IColoredElement
    {
        protected Image Image;

        protected virtual void Start()
        {
            Image = GetComponent<Image>();
        }

        public void SetColor(Color color)
        {
            if (Image == null)
            {
                return;
            }

            Image.color = color;
        }
    }
}
