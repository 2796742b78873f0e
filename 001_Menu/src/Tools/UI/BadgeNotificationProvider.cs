/*
 * Base for a badge source: holds a path string and a count, and raises OnValueChanged only when
 * the count actually changes.
 */
using System;

namespace Tools.UI
{
    public abstract class BadgeNotificationProvider
    {
        /// <summary>
        /// Starts at -1, so the first assignment of Value, even 0, counts as a change and fires the
        /// event.
        /// </summary>
        private int _Value = -1;

        public BadgeNotificationProvider(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public int Value
        {
            get
            {
                return _Value;
            }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    OnValueChanged(this);
                }
            }
        }

        public event Action<BadgeNotificationProvider> OnValueChanged;

        /// <summary>
        /// Prefix match: a provider at "Ship/Purchase/x" matches the queries "Ship" and
        /// "Ship/Purchase".
        /// </summary>
        public bool ContainsPath(string path)
        {
            return Path.StartsWith(path);
        }
    }
}
