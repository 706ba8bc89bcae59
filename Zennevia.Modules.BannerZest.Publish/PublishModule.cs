using Zennevia.Modules.BannerZest.Publish.ViewModels;
using Zennevia.Modules.BannerZest.Publish.Views;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Unity.Lifetime;

namespace Zennevia.Modules.BannerZest.Publish
{
    public class PublishModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;

        public PublishModule(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        /// <summary>
        /// The view model subscribes to the project selection when resolved, so this module must
        /// initialize before the module that selects the document's project.
        /// </summary>
        public void Initialize()
        {
            RegisterViewsAndServices();

            IPublishViewModel vm = _container.Resolve<IPublishViewModel>();
            IPublishView view = _container.Resolve<IPublishView>();
            view.DataContext = vm;
            // Throws if the shell has not defined a region named "Publish".
            IRegion region = _regionManager.Regions["Publish"];
            region.Add(view);
        }

        protected void RegisterViewsAndServices()
        {
            _container.RegisterType<IPublishView, PublishView>();
            // One instance, so the view model that receives the selection is the one the view shows.
            _container.RegisterType<IPublishViewModel, PublishViewModel>(new ContainerControlledLifetimeManager());
        }
    }
}
