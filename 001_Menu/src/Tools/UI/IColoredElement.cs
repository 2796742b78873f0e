using UnityEngine;

namespace Tools.UI
{
    /// <summary>
    /// A part of a ColorizedButton that follows the button's state colour.
    /// </summary>
    public interface IColoredElement
    {
        void SetColor(Color color);
    }
}
