/*
 * Cycles the graphics quality through three levels, marks that a restart is needed, and shows the
 * level's localized name plus one active marker per level.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools.GameSettings;

namespace Menu.UI.Settings
{
    public class GraphicsSettingWidget : SettingWidget<ImmediateSetting<int>>
    {
        public const int GraphicLevelsCount = 3;
        public static readonly string[] GraphicLevelNames = new[] {"Graphics/Low", "Graphics/High", "Graphics/Ultra"};

        public Text GraphicLevelName;
        public RectTransform GraphicLevelsHost;

        protected override ImmediateSetting<int> Target => GameSettings.Settings.GraphicsLevel;

        public override void OnClick()
        {
            // Wraps around after the last level: from 2, (2 + 1) % 3 gives 0, i.e. Ultra back to
            // Low.
            Target.SetValue((Target.SelectedValue + 1) % GraphicLevelsCount);
            GameSettings.MarkRestartRequired();
        }

        public override void Refresh()
        {
            // SelectedValue indexes GraphicLevelNames directly, so it must stay within 0 to 2.
            var levelName = new LocalizedString(GraphicLevelNames[Target.SelectedValue]);
            GraphicLevelName.text = levelName.Value;
            for (var i = 0; i < GraphicLevelsHost.childCount; i++)
            {
                // Fills markers up to the current level: at level 1 children 0 and 1 are active
                // and any later ones are hidden.
                GraphicLevelsHost.GetChild(i).gameObject.SetActive(i <= Target.SelectedValue);
            }
        }
    }
}
