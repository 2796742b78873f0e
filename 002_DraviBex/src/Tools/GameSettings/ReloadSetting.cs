/*
 * Abstract setting whose SetValue only stages the selection, leaving the commit to ApplyValue.
 */
namespace Tools.GameSettings
{
    public abstract class ReloadSetting<T> : GameSetting<T>
    {
        public ReloadSetting(T defaultValue) : base(defaultValue) { }

        public override bool SetValue(T value)
        {
            return base.SetValue(value);
        }
    }
}
