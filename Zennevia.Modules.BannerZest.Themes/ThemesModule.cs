using Zennevia.Modules.BannerZest.Themes.ViewModels;
using Zennevia.Modules.BannerZest.Themes.Views;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Unity.Lifetime;

namespace Zennevia.Modules.BannerZest.Themes
{
    public class ThemesModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        public ThemesModule(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        /// <summary>
        /// The view model subscribes to SelectEvent when resolved, so this module must initialize
        /// before the module that selects the document's theme.
        /// </summary>
        public void Initialize()
        {
            RegisterViewsAndServices();

            IThemesViewModel vm = _container.Resolve<IThemesViewModel>();
            IThemesView view = _container.Resolve<IThemesView>();
            view.DataContext = vm;
            // Throws if the shell has not defined a region named "Themes".
            IRegion region = _regionManager.Regions["Themes"];
            region.Add(view);
        }

        protected void RegisterViewsAndServices()
        {
            _container.RegisterType<IThemesView, ThemesView>();
            // One instance, so the view model that receives the selection is the one the view shows.
            _container.RegisterType<IThemesViewModel, ThemesViewModel>(new ContainerControlledLifetimeManager());
        }
    }
}
