/*
 * Loads the menu into the shell. Initialize first registers the views and view models with the
 * Unity container. It then resolves a menu view model and the main view, sets the view model as
 * the view's DataContext, and adds the view to the region named "Menu". Registration must run
 * before the Resolve calls, and the "Menu" region must already exist in the region manager.
 */
using Zennevia.Modules.Menu.Views;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Zennevia.Modules.Menu.ViewModels;

namespace Zennevia.Modules.Menu
{
    /// <summary>
    /// Module used to load the menu
    /// </summary>
    public class MenuModule : IModule
    {

        private readonly IUnityContainer _container; 
        private readonly IRegionManager _regionManager;

        public MenuModule(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        public void Initialize()
        {
            RegisterViewsAndServices();

            // The types are registered without a lifetime manager, so Unity builds a new instance
            // on each Resolve.
            var menuViewModel = _container.Resolve<IMenuViewModel>();
            var menuView = _container.Resolve<IMainView>();
            menuView.DataContext = menuViewModel;

            var menuRegion = _regionManager.Regions["Menu"];
            menuRegion.Add(menuView);
        }

        protected void RegisterViewsAndServices()
        {
            _container.RegisterType<IMenuView, MenuView>();
            _container.RegisterType<IMenuItemViewModel, MenuItemViewModel>();
            _container.RegisterType<IMenuViewModel, MenuViewModel>();
            _container.RegisterType<IMainView, MainView>();
        }
    }
}
