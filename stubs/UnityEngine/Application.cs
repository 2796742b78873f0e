// Stand-in for the Unity engine's API: Application, Screen, SystemInfo and Input (which answers that there is no input).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        internal static bool _QuitRequested;

        public static bool isPlaying => true;
        public static bool isEditor => false;

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                    return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS())
                    return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static string version
        {
            get
            {
                Version v = (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName().Version;
                return v == null ? "1.0" : v.Major + "." + v.Minor;
            }
        }

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Unity can report ChineseSimplified and ChineseTraditional, but here the first
                // value in declaration order whose name starts the UI culture's English name wins,
                // so a Chinese culture gives Chinese, and an empty culture name gives English.
                string english = CultureInfo.CurrentUICulture.EnglishName;
                foreach (SystemLanguage language in Enum.GetValues(typeof(SystemLanguage)))
                    if (english.StartsWith(language.ToString(), StringComparison.Ordinal))
                        return language;
                return CultureInfo.CurrentUICulture.Name.Length == 0 ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url)
        {
            // Only logs the address, whereas Unity opens it with the system's browser or handler.
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Ends the host's loop after this frame (EngineHost.QuitRequested).</summary>
        public static void Quit()
        {
            _QuitRequested = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// These start at 1280 by 720 and change only when SetResolution stores a size, and dpi
        /// stays 96, whereas Unity reports the real window and display.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi => 96f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SystemInfo
    {
        private static string _DeviceId;

        /// <summary>Stable on one machine: a hash of the machine id (or the machine and user name).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_DeviceId == null)
                {
                    string seed = Environment.MachineName + "/" + Environment.UserName;
                    foreach (string path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    {
                        if (File.Exists(path))
                        {
                            seed = File.ReadAllText(path).Trim();
                            break;
                        }
                    }
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                    _DeviceId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return _DeviceId;
            }
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    /// <summary>No keyboard, mouse or touch here: every query answers that nothing is pressed.</summary>
    public static class Input
    {
        public static Touch[] touches => new Touch[0];

        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => false;
    }

    public enum KeyCode
    {
        Escape = 27,
        A = 97,
        D = 100,
        K = 107,
        L = 108,
        S = 115,
        T = 116,
        V = 118,
        W = 119,
        LeftControl = 306
    }
}
