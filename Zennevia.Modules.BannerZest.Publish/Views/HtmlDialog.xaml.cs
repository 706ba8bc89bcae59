using System.Windows;

namespace Zennevia.Modules.BannerZest.Publish.Views
{
    /// <summary>
    /// Shows the HTML code of the last publication, with and without JavaScript, read-only; each
    /// button copies the whole of its code.
    /// </summary>
    public partial class HtmlDialog : Window
    {
        public HtmlDialog()
        {
            InitializeComponent();
        }

        private void CopyHtmlCode_Click(object sender, RoutedEventArgs e)
        {
            htmlCode.SelectAll();
            htmlCode.Copy();
        }

        private void CopyHtmlCodeWithoutJavascript_Click(object sender, RoutedEventArgs e)
        {
            htmlCodeWithoutJavascript.SelectAll();
            htmlCodeWithoutJavascript.Copy();
        }
    }
}
