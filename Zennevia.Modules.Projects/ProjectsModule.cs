/*
 * Entry point of the module. Initialize first lets subclasses register types in
 * RegisterViewAndServices, then resolves IProjectsController, whose construction wires its events,
 * menu and shortcuts. The order matters because the controller must be registered before it can be
 * resolved.
 */
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Microsoft.Practices.Composite.Regions;
using Zennevia.Modules.Projects.Controllers;


namespace Zennevia.Modules.Projects
{

    public abstract class ProjectsModule : IModule
    {

        #region Fields



        protected readonly IUnityContainer _container;
        protected readonly IRegionManager _regionManager;

        /// <summary>
        /// Holding the resolved controller keeps it reachable for subscriptions made without a
        /// strong reference.
        /// </summary>
        protected IProjectsController _controller;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize a new instance of the moduleClass.
        /// </summary>
        public ProjectsModule(IUnityContainer container, IRegionManager  regionManager)
        {
            _container = container;
            _regionManager = regionManager;
        }



        #endregion

        #region IModule Members

        public virtual void Initialize()
        {
            RegisterViewAndServices();

            _controller = _container.Resolve<IProjectsController>();
        }

        public virtual void RegisterViewAndServices()
        {

            
        }
        #endregion
    }
}
