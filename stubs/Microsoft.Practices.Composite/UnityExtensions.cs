// Stand-in for Prism 2 (Microsoft.Practices.Composite.UnityExtensions): UnityBootstrapper and the TryResolve
// extension. Works itself, on the Unity 5.11.10 package.
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Unity.Lifetime;

namespace Microsoft.Practices.Composite.UnityExtensions
{
    /// <summary>
    /// Starts a program: container, region adapters, shell, then the modules of the catalog.
    /// </summary>
    public abstract class UnityBootstrapper
    {
        private readonly ILoggerFacade _loggerFacade = new ConsoleLogger();

        public IUnityContainer Container { get; private set; }

        protected virtual ILoggerFacade LoggerFacade
        {
            get { return _loggerFacade; }
        }

        public void Run()
        {
            ILoggerFacade logger = LoggerFacade;
            if (logger == null) throw new InvalidOperationException("LoggerFacade gave no logger to start with.");

            Container = new UnityContainer();
            ConfigureContainer();
            ConfigureRegionAdapterMappings();
            logger.Log("Container ready, region adapters mapped; making the shell.", Category.Debug, Priority.Low);

            DependencyObject shell = CreateShell();
            if (shell != null)
            {
                RegionManager.SetRegionManager(shell, Container.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
            }

            logger.Log("Shell made; starting the modules.", Category.Debug, Priority.Low);
            Container.Resolve<IModuleManager>().Run();
            logger.Log("All modules started.", Category.Debug, Priority.Low);
        }

        /// <summary>
        /// Registers the logger and the module catalog, and the module manager, the region adapter mappings,
        /// the region manager and the event aggregator as singletons.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<ILoggerFacade>(LoggerFacade);
            Container.RegisterInstance<IModuleCatalog>(GetModuleCatalog());
            Container.RegisterType<IModuleManager, ModuleManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<RegionAdapterMappings>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// Maps ContentControl hosts (the shells' other regions) to their adapter.
        /// </summary>
        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            RegionAdapterMappings regionAdapterMappings = Container.TryResolve<RegionAdapterMappings>();
            if (regionAdapterMappings != null)
            {
                regionAdapterMappings.RegisterMapping(typeof(ContentControl), new ContentControlRegionAdapter());
            }
            return regionAdapterMappings;
        }

        /// <summary>
        /// The modules to load; empty unless overridden.
        /// </summary>
        protected virtual IModuleCatalog GetModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected abstract DependencyObject CreateShell();
    }

    public static class ContainerResolveExtensions
    {
        /// <summary>
        /// Resolves <typeparamref name="T"/>, or returns its default value when the container cannot build it.
        /// </summary>
        public static T TryResolve<T>(this IUnityContainer container)
        {
            try
            {
                return container.Resolve<T>();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("No {0} from the container ({1}); default used.", typeof(T).Name, ex.Message));
                return default(T);
            }
        }
    }
}
