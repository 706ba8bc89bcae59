using System.ComponentModel;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Zennevia.MediaManager.IO;
using Zennevia.Modules.Projects.Controllers;
using Zennevia.Modules.Projects.Services;
using Zennevia.Modules.Projects.Views;
using Zennevia.Modules.RendaLin.Projects.Models;
using Zennevia.Modules.RendaLin.Projects.ViewModels;

namespace Zennevia.Modules.RendaLin.Projects
{
    /// <summary>
    /// The RendaLin documents: registers this module's projects, view models and views, then opens
    /// a first document, whose page tells the shell it is ready.
    /// </summary>
    public class ProjectsModule : Zennevia.Modules.Projects.ProjectsModule
    {
        public ProjectsModule(IUnityContainer container, IRegionManager regionManager)
            : base(container, regionManager)
        {
        }

        public override void Initialize()
        {
            base.Initialize();

            // Media dropped or converted anywhere in the process become RendaLin images.
            TypeDescriptor.AddAttributes(typeof(IMedia), new TypeConverterAttribute(typeof(RendaLinMediaConverter)));

            _controller.New();
        }

        /// <summary>
        /// The manager, the controller and the templates are single instances: every document and
        /// the create window share them. Each document gets its own project, view model and view.
        /// </summary>
        public override void RegisterViewAndServices()
        {
            _container.RegisterSingleton<IProjectsManager, Services.ProjectsManager>();
            _container.RegisterSingleton<IProjectsController, Controllers.ProjectsController>();
            _container.RegisterSingleton<ITemplatesViewModel, TemplatesViewModel>();

            _container.RegisterType<Zennevia.Modules.Projects.ViewModels.IProjectViewModel, ViewModels.ProjectViewModel>();
            _container.RegisterType<IProjectView, Views.ProjectView>();
            _container.RegisterType<Zennevia.Modules.Projects.Models.IProject, Models.Project>();
            _container.RegisterType<INewProjectViewModel, NewProjectViewModel>();
            _container.RegisterType<ICreateWindowViewModel, CreateWindowViewModel>();
        }
    }
}
