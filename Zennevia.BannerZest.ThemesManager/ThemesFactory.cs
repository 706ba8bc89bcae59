/*
 * Finds theme folders under FlashBox\Themes in the application data folder, reads each folder's
 * plist files into a Theme, and keeps only the themes whose signature checks out. The static
 * constructor runs this scan once and stores the result in a shared dictionary keyed by Id, which
 * Themes exposes and each later scan replaces. CreateTheme parses one folder, and the private
 * Extract methods turn plist strings into enum values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zennevia.Xml.Serialization;
using Zennevia.Collections;
using Zennevia.Deployment;
using Zennevia.Bannerzest.ThemesManager;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;

namespace Zennevia.BannerZest.ThemesManager
{
    public static class ThemesFactory
    {
        /// <summary>
        /// With currentDir C:\App this gives C:\App\FlashBox\Themes on Windows.
        /// </summary>
        private static string ThemesFolderPath = Path.Combine("{0}", "FlashBox", "Themes"); // DirectoryPath
        private static string ThemesInfosPath = Path.Combine("{0}", "{1}"); // DirectoryPath | InfosFilePath
        private static string ThemesInfosAbsolutePath = @"{0}\{1}\{2}"; // DirectoryPath | Directory | InfosFilePath
        private static Dictionary<string, ITheme> _themes;


        /// <summary>
        /// Because the scan runs during type initialization, an exception thrown there surfaces as
        /// TypeInitializationException the first time the class is used.
        /// </summary>
        static ThemesFactory()
        {
            _themes = CreateThemes();
        }

        internal static string GetThemeFileFormat()
        {
            return ThemesInfosPath;
        }

        public static Dictionary<string, ITheme> Themes
        {
            get
            {
                return _themes;
            }
        }

        /// <summary>
        /// Overwrites Signature.xml with the output of Sign, or empties it when the theme's Type
        /// has no key; because of the Conditional attribute, calls to it are kept only where DEBUG
        /// is defined.
        /// </summary>
        [Conditional("DEBUG")]
        public static void SignTheme(Theme theme)
        {
            string signature = Signature.Sign(theme);

            using (FileStream stream = new FileStream(theme.SignatureAbsolutePath, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    sw.Write(signature);
                }
            }
        }

        /// <summary>
        /// Parse path to FlashBox themes folder and defines all current custom themes for application
        /// </summary>
        /// <returns>Return the collections of themes</returns>
        public static Dictionary<string, ITheme> CreateThemes()
        {
            return ThemesFactory.CreateThemes(AppDeployment.ApplicationDataFolder);
        }


        [Conditional("DEBUG")]
        public static void SignThemes(string currentDir)
        {
            string themesFilesPath = String.Format(ThemesFolderPath, currentDir);
            DirectoryInfo themesInfosDirectories = new DirectoryInfo(themesFilesPath);

            if (Directory.Exists(themesFilesPath))
            {
                // Reset only when the folder exists; otherwise the previous scan stays in place.
                _themes = new Dictionary<string, ITheme>();

                foreach (DirectoryInfo themeDirectory in themesInfosDirectories.GetDirectories())
                {
                    if (!themeDirectory.Name.StartsWith("."))
                    {
                        try
                        {
                            var th = CreateTheme(themeDirectory.FullName);
                            SignTheme(th as Theme);
                            // The theme is added even without verification, and a duplicate Id
                            // makes Add throw ArgumentException, which these catches don't handle.
                            _themes.Add(th.Id, th);
                        }
                        catch (FileNotFoundException) { }
                        catch (DirectoryNotFoundException) { }
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds the shared dictionary and returns an empty one when the folder is missing. A
        /// theme whose files are missing is skipped; other exceptions, such as a missing plist key,
        /// end the scan.
        /// </summary>
        public static Dictionary<string, ITheme> CreateThemes(string currentDir)
        {
            string themesFilesPath = String.Format(ThemesFolderPath, currentDir);
            DirectoryInfo themesInfosDirectories = new DirectoryInfo(themesFilesPath);
            _themes = new Dictionary<string, ITheme>();

            if (Directory.Exists(themesFilesPath))
            {
                foreach (DirectoryInfo themeDirectory in themesInfosDirectories.GetDirectories())
                {
                    if (!themeDirectory.Name.StartsWith("."))
                    {
                        try
                        {
                            var th = CreateTheme(themeDirectory.FullName);
                            if (Signature.CheckSignature(th as Theme))
                                _themes.Add(th.Id, th);

                        }
                        catch (FileNotFoundException) { }
                        catch (DirectoryNotFoundException) { }
                    }
                }
            }

            return _themes;
        }

        /// <summary>
        /// The Id comes from Info.plist and everything else from Infos.plist; if Infos.plist
        /// deserializes to null or no items the result is null, and a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public static ITheme CreateTheme(string themePath)
        {
            PList theme = PListSerializer.Deserialize(String.Format(ThemesInfosPath, themePath, "Info.plist"));

            string id = String.Empty;
            if (theme != null && theme.Items.Count > 0)
            {
                Dictionary<string, object> infosConfig = theme.Items[0] as Dictionary<string, object>;
                id = infosConfig[ThemeTags.ThemeId].ToString();
            }

            string infosFilePath = String.Format(ThemesInfosPath, themePath, "Infos.plist");
            theme = PListSerializer.Deserialize(infosFilePath);

            if (theme != null && theme.Items.Count > 0)
            {
                Dictionary<string, object> infosConfig = theme.Items[0] as Dictionary<string, object>;

                string name = infosConfig[ThemeTags.Name].ToString();
                string version = infosConfig[ThemeTags.Version].ToString();
                // The file names in the plist are relative to the theme folder.
                string settingsFile = String.Format(ThemesInfosPath, themePath, infosConfig[ThemeTags.SettingsFile].ToString());
                string thumbnailFilePath = String.Format(ThemesInfosPath, themePath, infosConfig[ThemeTags.Preview].ToString());
                ImageSource preview = new BitmapImage(new Uri(thumbnailFilePath));
                AspectRatio aspRatio = ExtractAspectRatio(infosConfig[ThemeTags.AspectRatio].ToString());
                ImageScaleMode imgScale = ExtractImageScaleMode(infosConfig[ThemeTags.ScaleMode].ToString());
                string credits = infosConfig[ThemeTags.Credidts].ToString();
                string keywords = infosConfig[ThemeTags.Keywords].ToString();
                ThemeType type = ExtractThemeType(infosConfig[ThemeTags.Type].ToString());


                // For a folder named Ocean, SwfPath becomes
                // FlashBox/Ocean/Objects/FlashBoxHTMLObject.swf.
                return new Theme()
                {
                    Id = id,
                    Name = name,
                    Version = version,
                    SettingsFile = settingsFile,
                    AspectRatio = aspRatio,
                    ScaleMode = imgScale,
                    Credits = credits,
                    Keywords = keywords,
                    Type = type,
                    Preview = preview,
                    SwfPath = "FlashBox/" + Path.GetFileName(themePath) + "/Objects/FlashBoxHTMLObject.swf",
                    SwfAbsolutePath = String.Format(ThemesInfosPath, themePath, "Objects/FlashBoxHTMLObject.swf"),
                    SignatureAbsolutePath = Path.Combine(themePath, "Signature.xml"),
                    InfosFile = infosFilePath,
                    ThemeAbsolutePath = themePath
                };
            }

            return null;
        }



        #region Private methods

        /// <summary>
        /// Only the exact string fixed gives Fixed; anything else gives Free.
        /// </summary>
        private static AspectRatio ExtractAspectRatio(string rt)
        {
            switch (rt)
            {
                case ThemeTags.FixedRatio:
                    return AspectRatio.Fixed;
                case ThemeTags.FreeRatio:
                default:
                    return AspectRatio.Free;
            }
        }

        /// <summary>
        /// Any value other than scale or rectangle gives DefinedInSettings.
        /// </summary>
        private static ImageScaleMode ExtractImageScaleMode(string scl)
        {
            switch (scl)
            {
                case ThemeTags.ScaleImageScaleMode:
                    return ImageScaleMode.Scale;
                case ThemeTags.RectangleImageScaleMode:
                    return ImageScaleMode.Rectangle;
                default:
                    return ImageScaleMode.DefinedInSettings;
            }
        }

        /// <summary>
        /// Returns only Pro or Standard, so a theme loaded here never gets the SDK type or its key.
        /// </summary>
        private static ThemeType ExtractThemeType(string type)
        {
            switch (type)
            {
                case ThemeTags.ProThemeType:
                    return ThemeType.Pro;
                case ThemeTags.StandardThemeType:
                default:
                    return ThemeType.Standard;
            }
        }
        #endregion
    }
}
