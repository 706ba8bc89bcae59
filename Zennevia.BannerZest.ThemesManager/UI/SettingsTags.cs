namespace Zennevia.BannerZest.ThemesManager.UI
{
    /// <summary>
    /// Names of the controls a theme settings file must hold.
    /// </summary>
    public static class SettingsTags
    {
        /// <summary>
        /// The two Sliders that give the banner size of a theme.
        /// </summary>
        public static class Settings
        {
            public const string Width = "width";
            public const string Height = "height";
        }
    }
}
