namespace Menu.UI.Settings
{
    /// <summary>
    /// Which sound setting an AudioSettingWidget drives.
    /// </summary>
    public enum AudioSettingType
    {
        Music,
        Sound,
    }
}
