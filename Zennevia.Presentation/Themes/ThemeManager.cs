using System;
using System.Windows;

namespace Zennevia.Wpf.Themes
{
    /// <summary>
    /// Applies the themes shipped in this assembly's Themes folder to an application.
    /// </summary>
    public static class ThemeManager
    {
        /// <summary>
        /// Merges Themes/{themeName}.xaml into the application resources.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="themeName">Name of the theme.</param>
        public static void ApplyTheme(Application application, string themeName)
        {
            ResourceDictionary theme = new ResourceDictionary();
            theme.Source = new Uri(string.Format("/Zennevia.Presentation;component/Themes/{0}.xaml", themeName), UriKind.Relative);
            application.Resources.MergedDictionaries.Add(theme);
        }
    }
}
