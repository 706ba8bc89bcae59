using System;
using Microsoft.Practices.Composite.Events;

namespace Zennevia.Modules.WebBrowser.ViewModels
{
    /// <summary>
    /// The preview page: the swf to show, its name and size are passed to the page in the query of
    /// its address, so the page shows them each time it loads.
    /// </summary>
    public class WebBrowserPreviewModel : WebBrowserViewModel
    {
        public WebBrowserPreviewModel(IEventAggregator eventAggregator)
        {
        }

        /// <summary>
        /// For example, swf "C:/t/preview.swf", name "" and 300 by 250 give
        /// preview.html?swf=C%3A%2Ft%2Fpreview.swf&amp;name=&amp;width=300&amp;height=250.
        /// </summary>
        public void UpdatePreview(string swf, string name, double width, double height)
        {
            string page = Source == null ? string.Empty : Source.Split('?')[0];
            Source = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}?swf={1}&name={2}&width={3}&height={4}",
                page, Uri.EscapeDataString(swf ?? string.Empty), Uri.EscapeDataString(name ?? string.Empty), width, height);
        }
    }
}
