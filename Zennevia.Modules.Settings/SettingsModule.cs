using Zennevia.Modules.Settings.ViewModels;
using Zennevia.Modules.Settings.Views;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Unity.Lifetime;

namespace Zennevia.Modules.Settings
{
    public class SettingsModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        public SettingsModule(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        /// <summary>
        /// The view model subscribes to LoadedEvent when resolved, so this module must initialize
        /// before the module that publishes the settings.
        /// </summary>
        public void Initialize()
        {
            RegisterViewsAndServices();

            ISettingsViewModel vm = _container.Resolve<ISettingsViewModel>();
            ISettingsView view = _container.Resolve<ISettingsView>();
            view.DataContext = vm;
            // Throws if the shell has not defined a region named "Settings".
            IRegion region = _regionManager.Regions["Settings"];
            region.Add(view);
        }

        protected void RegisterViewsAndServices()
        {
            _container.RegisterType<ISettingsView, SettingsView>();
            // One instance, so the view model that receives the settings is the one the view shows.
            _container.RegisterType<ISettingsViewModel, SettingsViewModel>(new ContainerControlledLifetimeManager());
        }
    }
}
