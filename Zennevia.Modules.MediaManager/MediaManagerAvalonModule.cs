/*
 * Prism module for an AvalonDock layout that loads the media manager as a dockable main view.
 * Initialize first reports the load to the splash screen listener. It then registers the explorer
 * view models, the controller and the main view in the Unity container, resolves IMainView, and
 * adds it to the region named in the module settings. The registrations must run before the
 * Resolve call, because IMainView has no mapping until RegisterViewsAndServices runs. Unity builds
 * MainView through its constructor that takes IEventAggregator and IControler, so the Controler
 * mapping is needed too.
 */
#region Usings

using Zennevia.Composite.Infrastructure;
using Zennevia.Modules.MediaManager.Properties;
using Zennevia.Splash;
using Zennevia.Wpf;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Controls.MediaManager.ViewModels;
using AvalonDock;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Zennevia.Modules.MediaManager.Views;
using Application=System.Windows.Application;

#endregion

namespace Zennevia.Modules.MediaManager
{
    public class MediaManagerAvalonModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private readonly IModuleManager _moduleManager;
        protected IEventAggregator _eventAggregator;

        #region Constructor

        // Constructor
        public MediaManagerAvalonModule(IUnityContainer container, IRegionManager regionManager, IModuleManager moduleManager, IEventAggregator eventAggregator)
        {
            // The injected services are only kept here; Initialize, which runs later, uses them.
            _container = container;
            _regionManager = regionManager;
            _moduleManager = moduleManager;
            _eventAggregator = eventAggregator;
        }
        #endregion

        public void Initialize()
        {
            // Initializes Splash Screen
            MessageListener.Instance.ReceiveMessage(string.Format("Load module {0}", Resources.MediaManagerModuleName));

            // Registers the Views
            RegisterViewsAndServices();

            // Get the Main View
            IMainView view = _container.Resolve<IMainView>();

            // Add the View in the Region
            IRegion region = _regionManager.Regions[Settings.Default.RegionName];
			// The region must already exist in the shell under the configured name before the view
			// can be added.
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
            _container.RegisterType<Zennevia.Wpf.Controls.MediaManager.IControler, Controler>();

            // Register the main wiew
            _container.RegisterType<IMainView, MainView>();
        }



    }
}
