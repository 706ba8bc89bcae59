/*
 * Enumerations for a theme's aspect ratio, image scale mode and type, which ThemesFactory sets
 * from plist strings.
 */
namespace Zennevia.BannerZest.ThemesManager
{
    public enum AspectRatio
    {
        Fixed,
        Free
    }

    public enum ImageScaleMode
    {
        DefinedInSettings,
        Rectangle,
        Scale
    }


    public enum ThemeType
    {
        Standard,
        Pro,
        SDK
    }

}
