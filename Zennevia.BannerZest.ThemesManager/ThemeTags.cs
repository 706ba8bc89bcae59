/*
 * Key names read from a theme's Infos.plist, plus the values ThemesFactory matches for aspect
 * ratio, scale mode and type; ThemeId is the key read from Info.plist. The switches match these
 * strings exactly and case-sensitively, so any other value falls back to a default.
 */
using System;
namespace Zennevia.BannerZest.ThemesManager
{
    public static class ThemeTags
    {
        public const string Name = "name";
        public const string Version = "version";
        public const string SettingsFile = "settings-ui-file";
        public const string Preview = "preview";
        public const string AspectRatio = "aspect-ratio";
        public const string ScaleMode = "image-scale-mode";
        public const string Credidts = "credits";
        public const string Keywords = "keywords";
        public const string Type = "theme-type";
        public const string FixedRatio = "fixed";
        public const string FreeRatio = "free";
        public const string RectangleImageScaleMode = "rectangle";
        public const string ScaleImageScaleMode = "scale";
        public const string ProThemeType = "pro";
        public const string StandardThemeType = "standard";
        public const string ThemeId = "CFBundleIdentifier";



    }
}
