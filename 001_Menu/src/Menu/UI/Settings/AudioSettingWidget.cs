/*
 * Binds a toggle button to either the music or the sound on/off setting and shows its state with a
 * check image and a tinted icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools;
using Tools.GameSettings;
using UnityDI;
using DraviBex;
using DraviBex.SharedLogic.Modules;
using DraviBex.SharedLogicBase;

namespace Menu.UI.Settings
{
    public class AudioSettingWidget : SettingWidget<ImmediateSetting<bool>>
    {
        public AudioSettingType SettingType;
        public Image EnabledToggle;

        public Image Icon;

        protected override ImmediateSetting<bool> Target
        {
            get
            {
                // Any SettingType other than Music or Sound yields null here.
                switch (SettingType)
                {
                    case AudioSettingType.Music:
                        return GameSettings.Settings.MusicEnabled;
                    case AudioSettingType.Sound:
                        return GameSettings.Settings.SoundEnabled;
                    default:
                        return null;
                }
            }
        }

        public override void OnClick()
        {
            // Flips the stored value; the base class refreshes the view through the setting's
            // change event.
            Target.SetValue(!Target.SelectedValue);
        }

        public override void Refresh()
        {
            EnabledToggle.enabled = Target.SelectedValue;
            // The icon is white while the setting is on and takes the configured disabled tint
            // while it is off.
            Icon.color = Target.SelectedValue ? Color.white : SingletonScriptableObject<ColorConfig>.Instance.DisabledWhiteColor;
        }
    }
}
