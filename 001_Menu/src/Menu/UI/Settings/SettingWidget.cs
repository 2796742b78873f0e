/*
 * Shared base for settings widgets: it ties a child Button to OnClick and keeps the view in sync
 * with the setting while the widget is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Tools.GameSettings;
using UnityDI;

namespace Menu.UI.Settings
{
    public abstract class SettingWidget<T> : MonoBehaviour where T : GameSetting
    {
        protected Button Button;

        protected abstract T Target { get; }

        protected virtual void Awake()
        {
            Button = GetComponentInChildren<Button>();
            // Wired once in Awake, so the click handler is never added twice across enable cycles.
            Button.onClick.AddListener(OnClick);
        }

        protected virtual void OnEnable()
        {
            // Target must be non-null when enabled; Refresh runs at once so the view is correct
            // before any change event arrives.
            Target.OnSettingChanged += Refresh;
            Refresh();
        }

        protected virtual void OnDisable()
        {
            // Unsubscribing on disable stops hidden widgets from reacting to setting changes.
            Target.OnSettingChanged -= Refresh;
        }

        public abstract void Refresh();
        public abstract void OnClick();
    }
}
