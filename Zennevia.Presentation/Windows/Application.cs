using System;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zennevia.Windows
{
    /// <summary>
    /// Facts about the running program, read from the entry assembly. When there is no entry
    /// assembly (a static initialiser run from unmanaged code or another application domain) this
    /// assembly is read instead.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// Gets or sets the application id sent to the vendor's servers.
        /// </summary>
        public static string Id { get; set; }

        /// <summary>
        /// Gets or sets the address of the purchase page.
        /// </summary>
        public static string BuyUrl { get; set; }

        /// <summary>
        /// Gets the product name of the program, or its assembly name when it has none.
        /// </summary>
        public static string Name
        {
            get
            {
                Assembly assembly = ProgramAssembly;
                AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
                if (product != null && !string.IsNullOrEmpty(product.Product))
                {
                    return product.Product;
                }
                return assembly.GetName().Name;
            }
        }

        /// <summary>
        /// Gets the version of the program.
        /// </summary>
        public static Version Version
        {
            get { return ProgramAssembly.GetName().Version; }
        }

        /// <summary>
        /// Gets the name followed by the full version, for example "Name 2.1.0.0".
        /// </summary>
        public static string VersionedName
        {
            get { return string.Format("{0} {1}", Name, Version); }
        }

        /// <summary>
        /// Gets the name followed by the major version, for example "Name 2".
        /// </summary>
        public static string MajorVersionedName
        {
            get { return string.Format("{0} {1}", Name, Version.Major); }
        }

        /// <summary>
        /// Gets the icon of the program file, frozen, or null when there is no entry assembly.
        /// </summary>
        public static ImageSource Icon
        {
            get
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly == null)
                {
                    return null;
                }

                using (System.Drawing.Icon icon = System.Drawing.Icon.ExtractAssociatedIcon(entryAssembly.Location))
                {
                    BitmapSource source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    source.Freeze();
                    return source;
                }
            }
        }

        /// <summary>
        /// Starts a new instance of the program (through ClickOnce when network deployed) and
        /// shuts this one down.
        /// </summary>
        public static void Restart()
        {
            System.Windows.Forms.Application.Restart();
            System.Windows.Application.Current.Shutdown();
        }

        private static Assembly ProgramAssembly
        {
            get { return Assembly.GetEntryAssembly() ?? typeof(Application).Assembly; }
        }
    }
}
