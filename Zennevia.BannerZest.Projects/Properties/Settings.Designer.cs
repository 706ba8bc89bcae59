#pragma warning disable 1591

namespace Zennevia.BannerZest.Projects.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Zennevia")]
        public string AppData {
            get {
                return ((string)(this["AppData"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Projects")]
        public string ProjectsFolder {
            get {
                return ((string)(this["ProjectsFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Projects\\{0}\\{1}")]
        public string ProjectsFolderPathFormat {
            get {
                return ((string)(this["ProjectsFolderPathFormat"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("document.plist")]
        public string BnzXmlFile {
            get {
                return ((string)(this["BnzXmlFile"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Save")]
        public string SaveFolder {
            get {
                return ((string)(this["SaveFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Alias")]
        public string AliasFolder {
            get {
                return ((string)(this["AliasFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3." +
            "org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  " +
            "<string>.jpg</string>\r\n  <string>.jpeg</string>\r\n  <string>.gif</string>\r\n  <" +
            "string>.png</string>\r\n  <string>.bmp</string>\r\n  <string>.tif</string>\r\n  <s" +
            "tring>.tiff</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection FilterExtension {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["FilterExtension"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("img")]
        public string PublishImagePath {
            get {
                return ((string)(this["PublishImagePath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<img src=\"http://media.example/webpreview/Resources/iweb.png\" alt=\"iWeb\" " +
            "/>")]
        public string IWebImage {
            get {
                return ((string)(this["IWebImage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<img src=\"http://media.example/webpreview/Resources/rapidweaver.png\" al" +
            "t=\"Rapidweaver\" />")]
        public string RapidWeaverImage {
            get {
                return ((string)(this["RapidWeaverImage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<img src=\"http://media.example/webpreview/Resources/sandvox.png\" alt=" +
            "\"Sandvox\" />")]
        public string SandVoxImage {
            get {
                return ((string)(this["SandVoxImage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<img src=\"http://media.example/webpreview/Resources/freeway.png\" alt=" +
            "\"Freeway\" />")]
        public string FreeWayImage {
            get {
                return ((string)(this["FreeWayImage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<img src=\"http://media.example/webpreview/Resources/dreamweaver.png\" a" +
            "lt=\"Dreamweaver\" />")]
        public string DreamWeaverImage {
            get {
                return ((string)(this["DreamWeaverImage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<img src=\"http://media.example/webpreview/Resources/dotclear.png\" alt=" +
            "\"Dotclear\" />")]
        public string DotClearImage {
            get {
                return ((string)(this["DotClearImage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<img src=\"http://media.example/webpreview/Resources/wordpress.jpg\" alt=" +
            "\"Wordpress\" />")]
        public string WordPressImage {
            get {
                return ((string)(this["WordPressImage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<a href=\"{0}\" target=\"_blank\">{1}</a>")]
        public string HrefBlankFormat {
            get {
                return ((string)(this["HrefBlankFormat"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<img src=\"http://media.example/webpreview/Resources/facebook.jpg\" alt=" +
            "\"Facebook\" />")]
        public string FacebookImage {
            get {
                return ((string)(this["FacebookImage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<img src=\"http://media.example/webpreview/Resources/myspace.jpg\" alt=\"M" +
            "yspace\" />")]
        public string MyspaceImage {
            get {
                return ((string)(this["MyspaceImage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<img src=\"http://media.example/webpreview/Resources/blogger.jpg\" alt=\"B" +
            "logger\" />")]
        public string BloggerImage {
            get {
                return ((string)(this["BloggerImage"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_links{0}[\"hiddenLinkSW{0}{1}\"] = {{ url:\"large/{2}\", title:\"{3}\" }};")]
        public string LinksFormat {
            get {
                return ((string)(this["LinksFormat"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<a href=\'{0}\' target=\'{1}\' style=\'color:gray;\'>{2}</a>")]
        public string TitleFormat {
            get {
                return ((string)(this["TitleFormat"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Publish")]
        public string PublishFolder {
            get {
                return ((string)(this["PublishFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("large")]
        public string PublishLargeImagePath {
            get {
                return ((string)(this["PublishLargeImagePath"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3." +
            "org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  " +
            "<string>html\\shadowbox</string>\r\n  <string>html\\lightbox</string>\r\n  <string>" +
            "html\\slideshow</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection FoldersToPublish {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["FoldersToPublish"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3." +
            "org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  " +
            "<string>html\\common_theme_html\\swfobject.js</string>\r\n  <string>html\\common_the" +
            "me_html\\clipboard.swf</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection FilesToPublish {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["FilesToPublish"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("html\\EmbedFlash.swf")]
        public string EmbedFlash {
            get {
                return ((string)(this["EmbedFlash"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("lightbox")]
        public string LightBoxFolder {
            get {
                return ((string)(this["LightBoxFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("shadowbox")]
        public string ShadowBoxFolder {
            get {
                return ((string)(this["ShadowBoxFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("slideshow")]
        public string SlideShowFolder {
            get {
                return ((string)(this["SlideShowFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("banner.swf")]
        public string BannerSwfFile {
            get {
                return ((string)(this["BannerSwfFile"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("bz.html")]
        public string BzHtmlFile {
            get {
                return ((string)(this["BzHtmlFile"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("bz.js")]
        public string BzJsFile {
            get {
                return ((string)(this["BzJsFile"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("bzLoader.js")]
        public string BzLoaderJsFile {
            get {
                return ((string)(this["BzLoaderJsFile"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("bz.xml")]
        public string BzXmlFile {
            get {
                return ((string)(this["BzXmlFile"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PublishSizing")]
        public string PublishSizingFolder {
            get {
                return ((string)(this["PublishSizingFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("publication.xml")]
        public string PublicationXmlFile {
            get {
                return ((string)(this["PublicationXmlFile"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("slideshow\\images")]
        public string SlideShowImageFolder {
            get {
                return ((string)(this["SlideShowImageFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("slideshow\\css")]
        public string SlideShowCssFolder {
            get {
                return ((string)(this["SlideShowCssFolder"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Audio.mp3")]
        public string AudioFile {
            get {
                return ((string)(this["AudioFile"]));
            }
        }
    }
}

#pragma warning restore 1591
