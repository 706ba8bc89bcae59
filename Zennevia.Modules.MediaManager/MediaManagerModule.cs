/*
 * Prism module that shows the media manager as a plain MediaManagerControl rather than a dockable
 * view. Initialize reports the load to the splash screen listener and registers the view models
 * and the controller. It then resolves the control, sets its DataContext to a freshly resolved
 * IControler, and adds it to the region named in the settings. The control is a concrete type, so
 * Unity can build it without a mapping. The controller still needs the registrations first,
 * because they supply its view model dependencies.
 */
#region Usings

using Zennevia.Composite.Infrastructure;
using Zennevia.Modules.MediaManager.Properties;
using Zennevia.Splash;
using Zennevia.Wpf;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Controls.MediaManager;
using Zennevia.Wpf.Controls.MediaManager.ViewModels;
using AvalonDock;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Application=System.Windows.Application;

#endregion

namespace Zennevia.Modules.MediaManager
{
    public class MediaManagerModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private readonly IModuleManager _moduleManager;
        protected IEventAggregator _eventAggregator;

        #region Constructor

        // Constructor
        public MediaManagerModule(IUnityContainer container, IRegionManager regionManager, IModuleManager moduleManager, IEventAggregator eventAggregator)
        {
            // The injected services are only stored here for Initialize to use later.
            _container = container;
            _regionManager = regionManager;
            _moduleManager = moduleManager;
            _eventAggregator = eventAggregator;
        }
        #endregion

        public void Initialize()
        {
            // Initializes Splash Screen
            MessageListener.Instance.ReceiveMessage(string.Format("Load module {0}",Resources.MediaManagerModuleName));
           
            // Registers the Views
            RegisterViewsAndServices();

            // Get the MediaManager
            MediaManagerControl view = _container.Resolve<MediaManagerControl>();
            // Resolving IControler builds a new Controler, whose constructor hooks the explorer
            // events and refreshes the sources explorer.
            view.DataContext = _container.Resolve<IControler>();

            // Add the View in the Region
            IRegion region = _regionManager.Regions[Settings.Default.RegionName];
			// The region must already exist in the shell under the configured name.
			region.Add(view);
            
        }

        /// <summary>
        ///   Registers the Views
        /// </summary>
        protected void RegisterViewsAndServices()
        {
            // Register the ExplorerViewModel
            _container.RegisterType<IExplorerViewModel, ExplorerViewModel>();

            // Register the SourcesExplorerViewModel
            _container.RegisterType<ISourcesExplorerViewModel, SourcesExplorerViewModel>();

            // Register the Controler
            _container.RegisterType<IControler, Controler>();
        }



    }
}
