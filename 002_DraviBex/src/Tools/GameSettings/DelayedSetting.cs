/*
 * Game setting whose SetValue only stages a selection; ApplyValue must commit it.
 */
namespace Tools.GameSettings
{
    public class DelayedSetting<T> : GameSetting<T>
    {
        public DelayedSetting() { }
        public DelayedSetting(T defaultValue) : base(defaultValue) { }
    }
}
