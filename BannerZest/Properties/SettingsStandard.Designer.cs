namespace Zennevia.BannerZest.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class SettingsStandard : global::System.Configuration.ApplicationSettingsBase {
        public SettingsStandard() {}
        private static SettingsStandard defaultInstance = ((SettingsStandard)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new SettingsStandard())));

        public static SettingsStandard Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public string ApplicationId {
            get {
                return ((string)(this["ApplicationId"]));
            }
        }
    }
}
