/*
 * Wires the media views into the composite application: the constructor keeps the injected
 * container and region manager, and Initialize maps the view interfaces to their classes, then
 * adds a resolved medias view to the Realisations region.
 */
using Zennevia.Composite.Infrastructure;
using Unity;
using Microsoft.Practices.Composite.Modularity;
using Zennevia.Modules.Medias.Views;
using Microsoft.Practices.Composite.Regions;

namespace Zennevia.Modules.Medias
{
    [Module(ModuleName = "MediaModule")]
    public class MediaModule : IModule
    {
        #region Constructors

        public MediaModule(IUnityContainer container, IRegionManager regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }

        #endregion

        #region IModule Membres

        public void Initialize()
        {
            _container.RegisterType<IMediasView, MediasView>();
            _container.RegisterType<IMainView, MainView>();
            RegionManager.SetRegionManager(_container.Resolve<MainView>(), _regionManager);
            // The Realisations region must already be registered with the region manager before
            // Initialize runs.
            _regionManager.Regions["Realisations"].Add(_container.Resolve<MediasView>());
        }

        #endregion

        #region Attributes

        private IUnityContainer _container;
        private IRegionManager _regionManager;

        #endregion

    }
}
