/*
 * Loads the media module into the shell. Initialize reports the load to the splash listener, then
 * maps the view and view-model interfaces in the Unity container. It then resolves the view model
 * and the main view, makes the view model the view's data context, and adds the view to the
 * "Right" region.
 */
using System.Windows;
using Zennevia.Modules.Medias.Properties;
using Zennevia.Modules.Medias.ViewModels;
using Zennevia.Modules.Medias.Views;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;

namespace Zennevia.Modules.Medias
{
    public class MediasModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        protected IEventAggregator _eventAggregator;

        public MediasModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            _container = container;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
        }

        public void Initialize()
        {
            Splash.MessageListener.Instance.ReceiveMessage(string.Format("Load module {0}", "Media"));
            // Registration has to come before the Resolve calls below, because they ask for
            // interfaces that Unity can only build once they are mapped.
            RegisterViewsAndServices();

            IMediasViewModel vm = _container.Resolve<IMediasViewModel>();
            IMainView view = _container.Resolve<IMainView>();
            view.DataContext = vm;
            IRegion region = _regionManager.Regions["Right"];
            region.Add(view);
        }

        protected void RegisterViewsAndServices()
        {
            // These mappings have no lifetime manager, so Unity creates a new instance on each
            // Resolve.
            _container.RegisterType<IMediasView, MediasView>();
            _container.RegisterType<IMediasViewModel, MediasViewModel>();
            _container.RegisterType<IMainView, MainView>();
        }
    }
}
