using System;
using MessagePack;
using UnityEngine;

namespace Tools.GameSettings
{
    /// <summary>
    /// The player's settings. They are read from PlayerPrefs on first use and written back only by
    /// Save.
    /// </summary>
    public static class GameSettings
    {
        /// <summary>
        /// PlayerPrefs key of the saved settings: GameSettingsState as MessagePack, in base64.
        /// </summary>
        private const string SettingsKey = "GameSettings";

        private static GameSettingsState _Settings;

        public static GameSettingsState Settings
        {
            get
            {
                if (_Settings == null)
                    _Settings = Load();
                return _Settings;
            }
        }

        /// <summary>
        /// Set when a changed setting takes effect only after a restart; it lasts until then.
        /// </summary>
        public static bool RestartRequired { get; private set; }

        public static void MarkRestartRequired()
        {
            RestartRequired = true;
        }

        public static void Save()
        {
            PlayerPrefs.SetString(SettingsKey, Convert.ToBase64String(MessagePackSerializer.Serialize(Settings)));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// With nothing saved the defaults of GameSettingsState apply.
        /// </summary>
        private static GameSettingsState Load()
        {
            string saved = PlayerPrefs.GetString(SettingsKey, string.Empty);

            if (saved.Length == 0)
                return new GameSettingsState();

            return MessagePackSerializer.Deserialize<GameSettingsState>(Convert.FromBase64String(saved));
        }
    }
}
