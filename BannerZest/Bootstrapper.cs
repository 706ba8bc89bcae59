#region Using

using System;
using System.Reflection;
using System.Windows;

using Zennevia.BannerZest.Views;

using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Practices.Composite.UnityExtensions;

using Unity;

using Zennevia.Composite.Infrastructure;
using Zennevia.Splash;

#endregion

namespace Zennevia.BannerZest
{
    public class Bootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// The Center documents live in an AvalonDock pane: its own adapter puts them in the pane's
        /// items, where each finds the pane and its manager. The base mappings come after it.
        /// </summary>
        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var regionAdapterMappings = Container.TryResolve<RegionAdapterMappings>();
            if (regionAdapterMappings != null)
            {
                regionAdapterMappings.RegisterMapping(typeof(AvalonDock.DocumentPane),
                    new DocumentPaneRegionAdapter(Container.TryResolve<IRegionBehaviorFactory>()));
            }
            return base.ConfigureRegionAdapterMappings();
        }

        protected override IModuleCatalog GetModuleCatalog()
        {
            return ModuleCatalog.CreateFromXaml(new Uri("/" + Assembly.GetEntryAssembly().GetName().Name + ";component/ModuleCatalog.xaml", UriKind.Relative));
        }

        /// <summary>
        /// The shell is the main window before the modules run: they read it while they initialize.
        /// </summary>
        protected override DependencyObject CreateShell()
        {
            ShellView shell = Container.Resolve<ShellView>();

            Application.Current.MainWindow = shell;
            shell.Show();
            Splasher.Splash.Owner = shell;

            return shell;
        }
    }
}
