/*
 * Attached property that lets a WebBrowser's address come from a binding. Every change goes
 * through SourceChanged, which navigates at once if the browser is already loaded. Otherwise it
 * defers to a one-shot Loaded handler. Navigate always reads the current attached value, so a
 * deferred navigation uses the latest address rather than the one that scheduled it.
 */
using System;
using System.Windows;

namespace Zennevia.Modules.WebBrowser.Views
{
    /// <summary>
    /// A bindable address for a plain WebBrowser, whose own Source can't be bound: the browser
    /// navigates to it once loaded and again whenever it changes.
    /// </summary>
    public static class WebBrowserSource
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.RegisterAttached(
            "Source", typeof(string), typeof(WebBrowserSource), new PropertyMetadata(null, SourceChanged));

        public static string GetSource(System.Windows.Controls.WebBrowser browser)
        {
            return (string)browser.GetValue(SourceProperty);
        }

        public static void SetSource(System.Windows.Controls.WebBrowser browser, string value)
        {
            browser.SetValue(SourceProperty, value);
        }

        private static void SourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var browser = (System.Windows.Controls.WebBrowser)d;
            // Detaching first keeps at most one pending Loaded handler per browser, however often
            // the value changes before load. Removing a handler that isn't attached does nothing.
            browser.Loaded -= Browser_Loaded;
            if (browser.IsLoaded)
                Navigate(browser);
            else
                browser.Loaded += Browser_Loaded;
        }

        private static void Browser_Loaded(object sender, RoutedEventArgs e)
        {
            var browser = (System.Windows.Controls.WebBrowser)sender;
            // Unhooked on first run, so a later reload of the same browser does not navigate again
            // unless the value changes.
            browser.Loaded -= Browser_Loaded;
            Navigate(browser);
        }

        private static void Navigate(System.Windows.Controls.WebBrowser browser)
        {
            string source = GetSource(browser);
            // A null or empty value never navigates, so clearing the property leaves the current
            // page. Any other value must parse as an absolute URI, or the Uri constructor throws.
            if (!string.IsNullOrEmpty(source))
                browser.Navigate(new Uri(source));
        }
    }
}
