using System;
using MessagePack;
using UnityEngine.Assertions;

namespace Tools.GameSettings
{
    public abstract class GameSetting<T> : GameSetting
    {
        protected GameSetting() { }
        protected GameSetting(T defaultValue) : base(defaultValue) { }

        /// <summary>
        /// Value applied in the game and last saved into player profile.
        /// </summary>
        [IgnoreMember]
        public T AppliedValue => (T) AppliedValueRaw;

        /// <summary>
        /// Value selected in the UI but not yet applied.
        /// </summary>
        [IgnoreMember]
        public T SelectedValue => (T) SelectedValueRaw;

        public virtual bool SetValue(T value)
        {
            return base.SetValue(value);
        }

    }

    /// <summary>
    /// Union tags are written into saved data, so keep each number bound to its type. Only these
    /// two types deserialize through the base class.
    /// </summary>
    [Union(0, typeof(ImmediateSetting<Int32>))]
    [Union(1, typeof(ImmediateSetting<Boolean>))]
    [MessagePackObject(false)]
    public abstract class GameSetting : IMessagePackSerializationCallbackReceiver
    {
        /// <summary>
        /// Value applied in the game and last saved into player profile.
        /// </summary>
        [Key(0)]
        public object AppliedValueRaw;

        /// <summary>
        /// Value selected in the UI but not yet applied.
        /// </summary>
        [IgnoreMember]
        public object SelectedValueRaw;

        protected GameSetting() { }
        protected GameSetting(object defaultValue)
        {
            AppliedValueRaw = defaultValue;
            SelectedValueRaw = defaultValue;
        }

        public event Action OnSettingChanged;
        public event Action OnSettingApplied;

        /// <summary>
        /// True while the selection differs from the applied value. Boxed values are compared by
        /// content, so equal ints or bools match.
        /// </summary>
        [IgnoreMember]
        public bool RequiresApplication => !Equals(SelectedValueRaw, AppliedValueRaw);

        public virtual bool SetValue(object value)
        {
            // Re-selecting the current value raises no event and returns false.
            if (!Equals(SelectedValueRaw, value))
            {
                SelectedValueRaw = value;
                OnSettingChanged?.Invoke();
                return true;
            }

            return false;
        }

        public virtual void ApplyValue()
        {
            if (RequiresApplication)
            {
                AppliedValueRaw = SelectedValueRaw;
                OnSettingApplied?.Invoke();
            }
        }

        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Only the applied value is saved, so a pending selection is dropped on load.
        /// </summary>
        public void OnAfterDeserialize()
        {
            SelectedValueRaw = AppliedValueRaw;
        }
    }
}
