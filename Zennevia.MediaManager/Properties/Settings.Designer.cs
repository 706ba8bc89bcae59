namespace Zennevia.MediaManager.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w" +
            "3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <s" +
            "tring>FileSystem;Zennevia.MediaManager;Zennevia.MediaManager.DataAccessLayer.FileSystem.FileSystemDAOFactory</string>\r\n  <s" +
            "tring>Lightroom;Zennevia.MediaManager;Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoomDAOFactory</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection FactoryList {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["FactoryList"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w" +
            "3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <s" +
            "tring>FileSystem;Zennevia.MediaManager.FolderSource</string>\r\n  <s" +
            "tring>Lightroom;Zennevia.MediaManager.LightRoomSource</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection LinqSources {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["LinqSources"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FileSystem")]
        public string FileSystemSourceName {
            get {
                return ((string)(this["FileSystemSourceName"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Lightroom")]
        public string LightRoomSourceName {
            get {
                return ((string)(this["LightRoomSourceName"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Zennevia.MediaManager.IO.Shell.Vista.VistaShellFactory")]
        public string ShellFactory {
            get {
                return ((string)(this["ShellFactory"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Zennevia.MediaManager.IO.Shell.XP.XpShellFactory")]
        public string XpShellFactory {
            get {
                return ((string)(this["XpShellFactory"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LightroomCatalog {
            get {
                return ((string)(this["LightroomCatalog"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::Zennevia.MediaManager.SourceSettings Sources {
            get {
                return ((global::Zennevia.MediaManager.SourceSettings)(this["Sources"]));
            }
            set {
                this["Sources"] = value;
            }
        }
    }
}
