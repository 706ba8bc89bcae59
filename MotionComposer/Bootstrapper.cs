/*
 * Starts the composite application on a Unity container, where the bootstrapper overrides supply
 * region adapters, a module catalog read from XAML, a logger and the shell window.
 * ConfigureRegionAdapterMappings registers adapters for Window and AvalonDock DocumentPane regions
 * before handing over to the base mappings. CreateShell resolves ShellView, applies the theme,
 * shows the window and makes it the owner of the splash screen and the application's main window.
 * EnterpriseLibraryLogger forwards the framework's log calls to Enterprise Library's static
 * Logger.
 */
#region Using

using System;
using System.Reflection;
using System.Windows;

using RendaLin.Views;
using RendaLin.ViewModels;
using RendaLin.Properties;

using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.UnityExtensions;
using Microsoft.Practices.EnterpriseLibrary.Logging;

using CompositeWPFContrib.Composite.Presentation.Regions;

using Zennevia.Composite.Infrastructure;
using Zennevia.Splash;
using Zennevia.Wpf.Themes;

#endregion


namespace RendaLin
{
    public class Bootstrapper : UnityBootstrapper
    {
        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
        }

        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            // TryResolve yields null when the container cannot supply the mappings, and then only
            // the base mappings are configured.
            var regionAdapterMappings = Container.TryResolve<RegionAdapterMappings>();
            if (regionAdapterMappings != null)
            {
                // FindResource throws if "WindowTemplate" is missing, so that style must already
                // be in the application resources when the bootstrapper runs.
                regionAdapterMappings.RegisterMapping(typeof(Window),
                    new WindowRegionAdapter(Container.TryResolve<IRegionBehaviorFactory>())
                    {
                        WindowStyle = (Style)Application.Current.FindResource("WindowTemplate"),
                    });
                // The Center documents live in an AvalonDock pane, itself a Selector.
                regionAdapterMappings.RegisterMapping(typeof(AvalonDock.DocumentPane),
                    new DocumentPaneRegionAdapter(Container.TryResolve<IRegionBehaviorFactory>()));
            }
            // The base mappings are still added after the Window and DocumentPane mappings.
            return base.ConfigureRegionAdapterMappings();
        }

        protected override IModuleCatalog GetModuleCatalog()
        {
            // For an entry assembly named MotionComposer this builds the relative pack URI
            // "/MotionComposer;component/ModuleCatalog.xaml", so the catalog must be compiled as a
            // resource of the executable.
            return ModuleCatalog.CreateFromXaml(new Uri("/" + Assembly.GetEntryAssembly().GetName().Name + ";component/ModuleCatalog.xaml", UriKind.Relative));
        }

        protected override Microsoft.Practices.Composite.Logging.ILoggerFacade LoggerFacade
        {
            get { return this._logger; }
        }

        /// <summary>
        /// Created once with the bootstrapper, so LoggerFacade hands out the same instance on every
        /// read.
        /// </summary>
        readonly EnterpriseLibraryLogger _logger = new EnterpriseLibraryLogger();

        protected override DependencyObject CreateShell()
        {
            ShellView shell = Container.TryResolve<ShellView>();

            // The theme is applied before Show so that the window is themed when it first appears.
            ThemeManager.ApplyTheme(Application.Current, "RendaLin");

            shell.Show();
            // Owner is set only after Show, because WPF rejects an owner window that has not been
            // shown yet.
            Splasher.Splash.Owner = shell;
            Application.Current.MainWindow = shell;

            return shell;
        }
    }

    public class EnterpriseLibraryLogger : ILoggerFacade
    {
        public void Log(string message, Microsoft.Practices.Composite.Logging.Category category, Microsoft.Practices.Composite.Logging.Priority priority)
        {
            // The category is passed by its enum name and the priority as its integer value.
            Logger.Write(message, category.ToString(), (int)priority);
        }
    }
}
