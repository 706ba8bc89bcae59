/*
 * Registers the toolbar views and view model with Unity, then resolves the main view, sets its
 * data context to a new view model and adds the view to the shell region named ToolBar.
 * Registration must run first, because the interfaces resolve only once they are mapped.
 */
using Zennevia.Modules.ToolBar.ViewModels;
using Zennevia.Modules.ToolBar.Views;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;

namespace Zennevia.Modules.ToolBar
{
    public class ToolBarModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        public ToolBarModule(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        public void Initialize()
        {

            RegisterViewsAndServices();

            IToolBarViewModel toolbarViewModel = _container.Resolve<IToolBarViewModel>();


            IMainView mainView = _container.Resolve<IMainView>();

            mainView.DataContext = toolbarViewModel;

            // Lookup is by name, so the shell must already define a region called ToolBar.
            IRegion toolbarRegion = _regionManager.Regions["ToolBar"];
            toolbarRegion.Add(mainView);

        }

        protected void RegisterViewsAndServices()
        {
            _container.RegisterType<IToolBarView, ToolBarView>();
            _container.RegisterType<IToolBarViewModel, ToolBarViewModel>();
            _container.RegisterType<IMainView, MainView>();
        }
    }
}
