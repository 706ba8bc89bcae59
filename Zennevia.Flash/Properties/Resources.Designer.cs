namespace Zennevia.Flash.Properties {
    using System.Reflection;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Zennevia.Flash.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        public static string ApplicationHeader {
            get {
                return ResourceManager.GetString("ApplicationHeader", resourceCulture);
            }
        }
        public static string Flash {
            get {
                return ResourceManager.GetString("Flash", resourceCulture);
            }
        }
        public static string FolderHeader {
            get {
                return ResourceManager.GetString("FolderHeader", resourceCulture);
            }
        }
        public static string ListOfFoldersParagraph1 {
            get {
                return ResourceManager.GetString("ListOfFoldersParagraph1", resourceCulture);
            }
        }
        public static string ListOfFoldersParagraph2 {
            get {
                return ResourceManager.GetString("ListOfFoldersParagraph2", resourceCulture);
            }
        }
        public static string ListOfFoldersParagraph3 {
            get {
                return ResourceManager.GetString("ListOfFoldersParagraph3", resourceCulture);
            }
        }
        public static string ListOfFoldersParagraph4 {
            get {
                return ResourceManager.GetString("ListOfFoldersParagraph4", resourceCulture);
            }
        }
        public static string ListOfFoldersParagraph5 {
            get {
                return ResourceManager.GetString("ListOfFoldersParagraph5", resourceCulture);
            }
        }
        public static string ListOfFoldersTab1 {
            get {
                return ResourceManager.GetString("ListOfFoldersTab1", resourceCulture);
            }
        }
        public static string ListOfFoldersTab2 {
            get {
                return ResourceManager.GetString("ListOfFoldersTab2", resourceCulture);
            }
        }
        public static string ListOfFoldersTitle {
            get {
                return ResourceManager.GetString("ListOfFoldersTitle", resourceCulture);
            }
        }
        public static string ShowMadeByZennevia {
            get {
                return ResourceManager.GetString("ShowMadeByZennevia", resourceCulture);
            }
        }
    }
}
