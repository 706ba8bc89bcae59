/*
 * Holds one published item: its date, HTML markup with and without JavaScript, and an identifier.
 */
using System;

namespace Zennevia.BannerZest.Projects
{
    public class Publication
    {
        public DateTime Date { get; set; }
        public string HtmlCode { get; set; }
        public string HtmlCodeWithoutJavascript { get; set; }
        public string Id { get; set; }
    }
}
