namespace Tools.UI
{
    /// <summary>
    /// A part of a ColorizedButton that shows the button's progress, from 0 to 1.
    /// </summary>
    public interface IFilledElement
    {
        void SetFill(float fill);
    }
}
