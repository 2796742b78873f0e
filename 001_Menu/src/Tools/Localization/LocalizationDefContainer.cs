using System;
using System.Collections.Generic;

namespace Tools.Localization
{
    /// <summary>
    /// The translation tables, kept on DefinitionsContainer: one table per locale.
    /// </summary>
    [Serializable]
    public class LocalizationDefContainer
    {
        public List<LocalizationTable> Tables;
    }

    [Serializable]
    public class LocalizationTable
    {
        /// <summary>
        /// Locale id, e.g. "ru_RU" or "en_US".
        /// </summary>
        public string Locale;

        public List<LocalizationDef> Strings;
    }

    [Serializable]
    public class LocalizationDef
    {
        public string Key;
        public string Value;
    }
}
