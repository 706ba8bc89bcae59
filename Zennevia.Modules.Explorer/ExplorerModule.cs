/*
 * Plugs the explorer into the composite application. On initialization it reports the load through
 * the shared MessageListener, maps its view and view-model interfaces in the Unity container,
 * resolves a main view bound to a new view model, and places that view in the "Left" region. It
 * then asks the module manager to load "SourcesExplorerModule" and run.
 */
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Zennevia.Modules.Explorer.ViewModels;
using Zennevia.Modules.Explorer.Views;
using Zennevia.Splash;
using System.Windows;

namespace Zennevia.Modules.Explorer
{
    public class ExplorerModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private readonly IModuleManager _moduleManager;
        protected IEventAggregator _eventAggregator;

        public ExplorerModule(IUnityContainer container, IRegionManager regionManager,
                             IModuleManager moduleManager, IEventAggregator eventAggregator)
        {
            this._container = container;
            this._regionManager = regionManager;
            this._moduleManager = moduleManager;
            this._eventAggregator = eventAggregator;
        }

        #region IModule Members

        public void Initialize()
        {
            

           MessageListener.Instance.ReceiveMessage(string.Format("Load module {0}", "Explorer"));

            // Registration must come before the Resolve calls below, because without these
            // mappings Unity has no concrete type to build for the interfaces.
            this.RegisterViewsAndServices();
            var viewModel = _container.Resolve<IExplorerViewModel>();
            var mainView = _container.Resolve<IMainView>();
            mainView.DataContext = viewModel;
            
            var leftRegion = _regionManager.Regions["Left"];
            leftRegion.Add(mainView);
            
            _moduleManager.LoadModule("SourcesExplorerModule");

            _moduleManager.Run();

        }

        #endregion


        

       
        /// <summary>
        /// These registrations have no lifetime manager, so Unity creates a new instance on each
        /// Resolve.
        /// </summary>
        protected void RegisterViewsAndServices()
        {
            //Register the views and the view model
            _container.RegisterType<IExplorerView, ExplorerView>();
            _container.RegisterType<IExplorerViewModel, ExplorerViewModel>();
            _container.RegisterType<IMainView, MainView>();
        }
    }
}
