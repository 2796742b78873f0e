using System;
using System.Collections.Generic;
using System.Linq;
using DraviBex.Localization;
using UnityDI;
using UnityEngine;

namespace Tools.Localization
{
    /// <summary>
    /// The translations of the current locale. The tables come from DefinitionsContainer on first
    /// use; the chosen locale is kept in PlayerPrefs "CurrentLocale", which TempLocalizationTip
    /// also reads.
    /// </summary>
    public class LocalizationData : ILocalization
    {
        private const string CurrentLocaleKey = "CurrentLocale";

        private Dictionary<string, Dictionary<string, string>> _Tables;
        private List<string> _Languages;
        private string _CurrentLocale;

        public event Action OnChangeLocale;

        public List<string> Languages
        {
            get
            {
                LoadTables();
                return _Languages;
            }
        }

        /// <summary>
        /// Until a locale is chosen, Russian, Belarusian and Ukrainian systems get ru_RU and every
        /// other system en_US, as TempLocalizationTip shows it.
        /// </summary>
        public string CurrentLocale
        {
            get
            {
                if (_CurrentLocale == null)
                    _CurrentLocale = PlayerPrefs.GetString(CurrentLocaleKey, GetSystemLocale());
                return _CurrentLocale;
            }
            set
            {
                _CurrentLocale = value;
                PlayerPrefs.SetString(CurrentLocaleKey, value);
                PlayerPrefs.Save();
                OnChangeLocale?.Invoke();
            }
        }

        public string Get(string key)
        {
            LoadTables();
            Dictionary<string, string> table;
            string value;

            if (string.IsNullOrEmpty(key) || !_Tables.TryGetValue(CurrentLocale, out table) || !table.TryGetValue(key, out value))
                return key;

            return value;
        }

        private void LoadTables()
        {
            if (_Tables != null)
                return;

            List<LocalizationTable> tables = ContainerHolder.Container.Resolve<DefinitionsContainer>().LocalizationDefContainer.Tables;
            _Tables = tables.ToDictionary(a => a.Locale, a => a.Strings.ToDictionary(b => b.Key, b => b.Value));
            _Languages = tables.Select(a => a.Locale).ToList();
        }

        private static string GetSystemLocale()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Russian:
                case SystemLanguage.Belarusian:
                case SystemLanguage.Ukrainian:
                    return "ru_RU";
                default:
                    return "en_US";
            }
        }
    }
}
