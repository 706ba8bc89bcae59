// Stand-in for Prism 2 (Microsoft.Practices.Composite.UnityExtensions): UnityBootstrapper and
// UnityContainerHelper.TryResolve. Works itself, on the Unity 5.11.10 package.
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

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
        private readonly ILoggerFacade _loggerFacade = new TextLogger();

        public IUnityContainer Container { get; private set; }

        protected virtual ILoggerFacade LoggerFacade
        {
            get { return _loggerFacade; }
        }

        public void Run()
        {
            ILoggerFacade logger = LoggerFacade;
            if (logger == null) throw new InvalidOperationException("The ILoggerFacade is required and cannot be null.");

            logger.Log("Creating Unity container", Category.Debug, Priority.Low);
            Container = new UnityContainer();

            logger.Log("Configuring container", Category.Debug, Priority.Low);
            ConfigureContainer();

            logger.Log("Configuring region adapters", Category.Debug, Priority.Low);
            ConfigureRegionAdapterMappings();

            logger.Log("Creating shell", Category.Debug, Priority.Low);
            DependencyObject shell = CreateShell();
            if (shell != null)
            {
                RegionManager.SetRegionManager(shell, Container.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
            }

            logger.Log("Initializing modules", Category.Debug, Priority.Low);
            Container.Resolve<IModuleManager>().Run();

            logger.Log("Bootstrapper sequence completed", Category.Debug, Priority.Low);
        }

        /// <summary>
        /// Registers the logger, the module catalog and, unless already registered, the Prism services as
        /// singletons.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<ILoggerFacade>(LoggerFacade);
            Container.RegisterInstance<IModuleCatalog>(GetModuleCatalog());

            RegisterTypeIfMissing(typeof(IModuleManager), typeof(ModuleManager));
            RegisterTypeIfMissing(typeof(RegionAdapterMappings), typeof(RegionAdapterMappings));
            RegisterTypeIfMissing(typeof(IRegionManager), typeof(RegionManager));
            RegisterTypeIfMissing(typeof(IEventAggregator), typeof(EventAggregator));
            RegisterTypeIfMissing(typeof(IRegionBehaviorFactory), typeof(RegionBehaviorFactory));
        }

        /// <summary>
        /// Maps Selector, ItemsControl and ContentControl hosts to their adapters.
        /// </summary>
        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            RegionAdapterMappings regionAdapterMappings = Container.TryResolve<RegionAdapterMappings>();
            if (regionAdapterMappings != null)
            {
                regionAdapterMappings.RegisterMapping(typeof(Selector), Container.Resolve<SelectorRegionAdapter>());
                regionAdapterMappings.RegisterMapping(typeof(ItemsControl), Container.Resolve<ItemsControlRegionAdapter>());
                regionAdapterMappings.RegisterMapping(typeof(ContentControl), Container.Resolve<ContentControlRegionAdapter>());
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

        /// <summary>
        /// Registers <paramref name="toType"/> as the singleton for <paramref name="fromType"/>, unless the
        /// program registered one already.
        /// </summary>
        protected void RegisterTypeIfMissing(Type fromType, Type toType)
        {
            if (Container.IsRegistered(fromType))
            {
                LoggerFacade.Log(string.Format("Type {0} was already registered by the application. Skipping...", fromType.Name), Category.Debug, Priority.Low);
            }
            else
            {
                Container.RegisterType(fromType, toType, new ContainerControlledLifetimeManager());
            }
        }
    }

    public static class UnityContainerHelper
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
                Trace.WriteLine(string.Format("TryResolve<{0}> failed: {1}", typeof(T).Name, ex));
                return default(T);
            }
        }
    }
}
