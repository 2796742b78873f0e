/*
 * Setting that applies each accepted selection immediately, raising OnSettingChanged then
 * OnSettingApplied.
 */
namespace Tools.GameSettings
{
    public class ImmediateSetting<T> : GameSetting<T>
    {
        public ImmediateSetting() { }
        public ImmediateSetting(T defaultValue) : base(defaultValue) { }

        public override bool SetValue(T value)
        {
            var updated = base.SetValue(value);

            if (updated)
            {
                // Skipped for a value equal to the current selection, so repeats raise no events.
                ApplyValue();
            }

            return updated;
        }
    }
}
