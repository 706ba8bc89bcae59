/*
 * Contract for a loaded theme: its metadata, file paths, settings and dimensions, and a Clone from
 * ICloneable. Ratio, Settings, Width and Height are read-only here, so implementations work them
 * out themselves; in Theme, Width and Height come from the settings controls and Ratio is their
 * quotient. ThemesFactory fills the settable members when it reads a theme folder.
 */
using Zennevia.Settings;
using System;
using System.Windows.Media;
using System.Collections.Generic;
namespace Zennevia.BannerZest.ThemesManager
{
    public interface ITheme : ICloneable
    {
        double? Ratio { get; }
        double? ImageRatio { get; set; }
        AspectRatio AspectRatio { get; set; }
        string Credits { get; set; }
        string Keywords { get; set; }
        string Name { get; set; }
        string Id { get; set; }
        ImageSource Preview { get; set; }
        ImageScaleMode ScaleMode { get; set; }
        int CropType { get; set; }
        ISettings Settings { get; }
        Dictionary<string, object> SettingsDictionnary { get; set; }

        string SettingsFile { get; set; }
        string InfosFile { get; set; }

        string ThemeAbsolutePath { get; set; }
        string SwfPath { get; set; }
        string SwfAbsolutePath { get; set; }
        ThemeType Type { get; set; }
        string Version { get; set; }
        double Width { get; }
        double Height { get; }
        double ImageWidth { get; set; }
        double ImageHeight { get; set; }

    }

}
