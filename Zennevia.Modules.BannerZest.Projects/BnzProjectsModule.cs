using System.ComponentModel;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;
using Zennevia.BannerZest.Projects;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using Zennevia.Modules.BannerZest.Projects.ViewModels;
using Zennevia.Modules.BannerZest.Projects.Views;


namespace Zennevia.Modules.BannerZest.Projects
{
    public class BnzProjectsModule : IModule
    {
        private readonly IUnityContainer container;

        public BnzProjectsModule(IUnityContainer container) {
            this.container = container;
        }

        /// <summary>
        /// Files and media made anywhere in the process become BannerZest images. The projects view
        /// model then makes the first document and announces it, so the modules that listen must
        /// initialize first.
        /// </summary>
        public void Initialize() {
            this.RegisterViewsAndServices();

            TypeDescriptor.AddAttributes(typeof(IMedia), new TypeConverterAttribute(typeof(BnzMediaConverter)));
            TypeDescriptor.AddAttributes(typeof(IShellFile), new TypeConverterAttribute(typeof(BnzFileConverter)));

            this.container.Resolve<IBnzProjectsViewModel>();
        }

        /// <summary>
        /// One projects view model, which holds the event subscriptions; each document gets its
        /// own view model and view.
        /// </summary>
        protected void RegisterViewsAndServices() {
            this.container.RegisterType<IBnzProjectsViewModel, BnzProjectsViewModel>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<IBnzProjectViewModel, BnzProjectViewModel>();
            this.container.RegisterType<IMainView, MainView>();
        }
    }
}
