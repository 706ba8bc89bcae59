using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using Zennevia.BannerZest.ThemesManager;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// The files a publication writes beside the banner: bz.xml (the theme settings and the media
    /// the banner shows), bz.js (the links of the media viewer), bzLoader.js (puts the banner in
    /// the page) and bz.html (a page showing the banner), and the code to paste in a web page.
    /// </summary>
    internal static class PublishFormats
    {
        #region Formats

        /// <summary>
        /// bz.js starts with the table the LinksFormat lines fill: {0} document id.
        /// </summary>
        private const string LinksTableFormat = "var _links{0} = {{}};\r\n";

        /// <summary>
        /// bzLoader.js: {0} banner address, {1} element id, {2} width, {3} height, {4} bz.xml
        /// address, {5} links table.
        /// </summary>
        private const string LoaderFormat = "swfobject.embedSWF(\"{0}\", \"{1}\", \"{2}\", \"{3}\", \"9.0.0\", false, {{ xml: \"{4}\", links: \"{5}\" }}, {{ wmode: \"transparent\", allowScriptAccess: \"always\" }});\r\n";

        private const string ScriptFormat = "<script type=\"text/javascript\" src=\"{0}\"></script>\r\n";
        private const string StyleFormat = "<link rel=\"stylesheet\" type=\"text/css\" href=\"{0}\" />\r\n";
        private const string ElementFormat = "<div id=\"{0}\"></div>";

        /// <summary>
        /// The banner without script: {0} banner address, {1} width, {2} height, {3} flash
        /// variables.
        /// </summary>
        private const string ObjectFormat = "<object type=\"application/x-shockwave-flash\" data=\"{0}\" width=\"{1}\" height=\"{2}\"><param name=\"movie\" value=\"{0}\" /><param name=\"flashvars\" value=\"{3}\" /><param name=\"wmode\" value=\"transparent\" /></object>";

        /// <summary>
        /// bz.html: {0} title, {1} the code of the banner.
        /// </summary>
        private const string PageFormat = "<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta charset=\"utf-8\" />\r\n<title>{0}</title>\r\n</head>\r\n<body>\r\n{1}\r\n</body>\r\n</html>\r\n";

        #endregion

        #region Methods

        /// <summary>
        /// Writes bz.xml: the banner size, its options, the settings of the theme and one element
        /// per media, in order.
        /// </summary>
        /// <param name="path">The file to write.</param>
        /// <param name="publish">The publish settings.</param>
        /// <param name="medias">The media.</param>
        /// <param name="images">The published image of each media, relative to the banner.</param>
        /// <param name="soundPath">The sound, relative to the banner, or null.</param>
        public static void WriteXml(string path, Publish publish, List<IBnzImage> medias, List<string> images, string soundPath)
        {
            ITheme theme = publish.PublishedProject.SelectedTheme;
            string documentId = publish.PublishedProject.DocumentId;

            XmlWriterSettings settings = new XmlWriterSettings() { Indent = true, Encoding = new UTF8Encoding(false) };
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteStartElement("banner");
                writer.WriteAttributeString("width", ToString(theme.Width));
                writer.WriteAttributeString("height", ToString(theme.Height));
                writer.WriteAttributeString("target", GetTarget(publish.TargetUrl));
                writer.WriteAttributeString("viewer", publish.MediasViewer.ToString());
                writer.WriteAttributeString("links", "_links" + documentId);
                writer.WriteAttributeString("madeBy", ToString(publish.ShowMadeByZennevia));
                if (soundPath != null)
                {
                    writer.WriteAttributeString("sound", soundPath);
                }

                writer.WriteStartElement("settings");
                foreach (KeyValuePair<string, object> setting in theme.Settings.ToDictionary())
                {
                    if (setting.Value != null)
                    {
                        writer.WriteStartElement("setting");
                        writer.WriteAttributeString("name", setting.Key);
                        writer.WriteAttributeString("value", ToString(setting.Value));
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();

                writer.WriteStartElement("medias");
                for (int i = 0; i < medias.Count; i++)
                {
                    writer.WriteStartElement("media");
                    writer.WriteAttributeString("src", images[i]);
                    writer.WriteAttributeString("link", String.Format("hiddenLinkSW{0}{1}", documentId, i));
                    WriteAttribute(writer, "name", medias[i].Name);
                    WriteAttribute(writer, "subTitle", medias[i].SubTitle);
                    WriteAttribute(writer, "url", medias[i].Url);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Gets bz.js: the table of the links the media viewer opens, one LinksFormat line per
        /// media when there is a viewer.
        /// </summary>
        /// <param name="publish">The publish settings.</param>
        /// <param name="medias">The media.</param>
        /// <param name="largeImages">The file of each media under the large folder; empty without viewer.</param>
        public static string GetLinks(Publish publish, List<IBnzImage> medias, List<string> largeImages)
        {
            string documentId = publish.PublishedProject.DocumentId;
            StringBuilder links = new StringBuilder(String.Format(LinksTableFormat, documentId));

            for (int i = 0; i < largeImages.Count; i++)
            {
                // The title links to the media's address when it has one.
                string name = WebUtility.HtmlEncode(medias[i].Name);
                string title = String.IsNullOrEmpty(medias[i].Url) ? name : String.Format(Properties.Settings.Default.TitleFormat, WebUtility.HtmlEncode(medias[i].Url), GetTarget(publish.TargetUrl), name);

                links.AppendFormat(Properties.Settings.Default.LinksFormat, documentId, i, largeImages[i], EscapeScript(title));
                links.Append("\r\n");
            }

            return links.ToString();
        }

        /// <summary>
        /// Gets bzLoader.js, which puts the banner in the element of the HTML code.
        /// </summary>
        /// <param name="baseUrl">The address of the published folder, or empty.</param>
        /// <param name="documentId">The document id.</param>
        /// <param name="theme">The theme.</param>
        public static string GetLoader(string baseUrl, string documentId, ITheme theme)
        {
            return String.Format(LoaderFormat,
                EscapeScript(baseUrl + Properties.Settings.Default.BannerSwfFile),
                GetElementId(documentId),
                ToString(theme.Width),
                ToString(theme.Height),
                EscapeScript(baseUrl + Properties.Settings.Default.BzXmlFile),
                "_links" + documentId);
        }

        /// <summary>
        /// Gets the code to paste in a web page: the scripts and styles, then the element the
        /// banner is put in.
        /// </summary>
        /// <param name="baseUrl">The address of the published folder, or empty.</param>
        /// <param name="documentId">The document id.</param>
        /// <param name="pageFiles">The .js and .css files, relative to the published folder.</param>
        public static string GetHtmlCode(string baseUrl, string documentId, List<string> pageFiles)
        {
            StringBuilder code = new StringBuilder();

            foreach (string file in pageFiles)
            {
                if (file.EndsWith(".js", StringComparison.OrdinalIgnoreCase))
                {
                    code.AppendFormat(ScriptFormat, WebUtility.HtmlEncode(baseUrl + file));
                }
                else if (file.EndsWith(".css", StringComparison.OrdinalIgnoreCase))
                {
                    code.AppendFormat(StyleFormat, WebUtility.HtmlEncode(baseUrl + file));
                }
            }
            code.AppendFormat(ElementFormat, GetElementId(documentId));

            return code.ToString();
        }

        /// <summary>
        /// Gets the code that shows the banner without script (and without media viewer).
        /// </summary>
        /// <param name="baseUrl">The address of the published folder, or empty.</param>
        /// <param name="theme">The theme.</param>
        public static string GetHtmlCodeWithoutJavascript(string baseUrl, ITheme theme)
        {
            return String.Format(ObjectFormat,
                WebUtility.HtmlEncode(baseUrl + Properties.Settings.Default.BannerSwfFile),
                ToString(theme.Width),
                ToString(theme.Height),
                WebUtility.HtmlEncode("xml=" + Uri.EscapeDataString(baseUrl + Properties.Settings.Default.BzXmlFile)));
        }

        /// <summary>
        /// Gets bz.html, a page holding the code of the banner.
        /// </summary>
        /// <param name="theme">The theme, whose name is the title.</param>
        /// <param name="htmlCode">The code of the banner.</param>
        public static string GetPage(ITheme theme, string htmlCode)
        {
            return String.Format(PageFormat, WebUtility.HtmlEncode(theme.Name), htmlCode);
        }

        /// <summary>
        /// Gets the HTML link target: _top, _blank, _self or _parent; the others by name.
        /// </summary>
        public static string GetTarget(TargetURLEnum target)
        {
            switch (target)
            {
                case TargetURLEnum.Top:
                    return "_top";
                case TargetURLEnum.Blank:
                    return "_blank";
                case TargetURLEnum.Self:
                    return "_self";
                case TargetURLEnum.Parent:
                    return "_parent";
                default:
                    return target.ToString();
            }
        }

        private static string GetElementId(string documentId)
        {
            return "bz" + documentId;
        }

        /// <summary>
        /// Escapes the text for a double-quoted script string.
        /// </summary>
        private static string EscapeScript(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("</", "<\\/");
        }

        private static string ToString(object value)
        {
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static void WriteAttribute(XmlWriter writer, string name, string value)
        {
            if (!String.IsNullOrEmpty(value))
            {
                writer.WriteAttributeString(name, value);
            }
        }

        #endregion
    }
}
