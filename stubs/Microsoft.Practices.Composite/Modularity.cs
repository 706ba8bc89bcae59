// Stand-in for Prism 2 (Microsoft.Practices.Composite.Modularity): IModule, ModuleAttribute, IModuleCatalog,
// ModuleCatalog (read from XAML), ModuleInfo, IModuleManager and ModuleManager. Works itself: the module manager
// creates each module of the catalog through the Unity container and initializes it once, dependencies first.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Xaml;

using Microsoft.Practices.Composite.Logging;
using Unity;

namespace Microsoft.Practices.Composite.Modularity
{
    /// <summary>
    /// A module; the module manager calls Initialize once.
    /// </summary>
    public interface IModule
    {
        void Initialize();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }

    /// <summary>
    /// Describes one module of the catalog.
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo()
        {
            DependsOn = new Collection<string>();
        }

        public string ModuleName { get; set; }

        /// <summary>
        /// Assembly-qualified name of the module's type.
        /// </summary>
        public string ModuleType { get; set; }

        /// <summary>
        /// Names of the modules to initialize before this one.
        /// </summary>
        public Collection<string> DependsOn { get; set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }
    }

    /// <summary>
    /// The modules in the order they were written.
    /// </summary>
    [ContentProperty("Items")]
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly Collection<ModuleInfo> _items = new Collection<ModuleInfo>();

        public Collection<ModuleInfo> Items
        {
            get { return _items; }
        }

        public IEnumerable<ModuleInfo> Modules
        {
            get { return _items; }
        }

        /// <summary>
        /// Reads a catalog from the XAML resource at <paramref name="resourceUri"/>.
        /// </summary>
        public static ModuleCatalog CreateFromXaml(Uri resourceUri)
        {
            StreamResourceInfo streamInfo = Application.GetResourceStream(resourceUri);
            if (streamInfo == null || streamInfo.Stream == null) return null;

            using (XamlXmlReader reader = new XamlXmlReader(streamInfo.Stream, new CatalogSchemaContext()))
            {
                return XamlServices.Load(reader) as ModuleCatalog;
            }
        }

        /// <summary>
        /// Looks types up only in this assembly and mscorlib (for sys:String), the ones a catalog names. Mono's
        /// System.Xaml resolves no clr-namespace in a context limited so, and fails on the XML namespaces of
        /// WindowsBase in an unlimited one: such types are resolved here.
        /// </summary>
        private sealed class CatalogSchemaContext : XamlSchemaContext
        {
            public CatalogSchemaContext()
                : base(new[] { typeof(ModuleCatalog).Assembly, typeof(string).Assembly })
            {
            }

            protected override XamlType GetXamlType(string xamlNamespace, string name, params XamlType[] typeArguments)
            {
                XamlType xamlType = base.GetXamlType(xamlNamespace, name, typeArguments);
                if (xamlType == null && xamlNamespace.StartsWith("clr-namespace:", StringComparison.Ordinal))
                {
                    string[] parts = xamlNamespace.Substring("clr-namespace:".Length).Split(';');
                    string assemblyName = parts.Length > 1 ? parts[1].Substring("assembly=".Length) : null;
                    Type type = ReferenceAssemblies
                        .Where(assembly => assembly.GetName().Name == assemblyName)
                        .Select(assembly => assembly.GetType(parts[0] + "." + name))
                        .FirstOrDefault(t => t != null);
                    if (type != null) xamlType = GetXamlType(type);
                }
                return xamlType;
            }
        }
    }

    public interface IModuleManager
    {
        /// <summary>
        /// Initializes every module of the catalog that is not yet started, in catalog order.
        /// </summary>
        void Run();

        /// <summary>
        /// Initializes the named module, after its dependencies, unless it is already started.
        /// </summary>
        void LoadModule(string moduleName);
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IUnityContainer _container;
        private readonly IModuleCatalog _moduleCatalog;
        private readonly ILoggerFacade _loggerFacade;
        private readonly List<ModuleInfo> _startedModules = new List<ModuleInfo>();

        public ModuleManager(IUnityContainer container, IModuleCatalog moduleCatalog, ILoggerFacade loggerFacade)
        {
            _container = container;
            _moduleCatalog = moduleCatalog;
            _loggerFacade = loggerFacade;
        }

        public void Run()
        {
            foreach (ModuleInfo moduleInfo in _moduleCatalog.Modules.ToList())
            {
                Start(moduleInfo);
            }
        }

        public void LoadModule(string moduleName)
        {
            ModuleInfo moduleInfo = _moduleCatalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);
            if (moduleInfo == null)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "No module named {0} in the catalog.", moduleName), "moduleName");

            Start(moduleInfo);
        }

        /// <summary>
        /// Starts the dependencies, then creates the module through the container and initializes it; a failure
        /// is logged and thrown on.
        /// </summary>
        private void Start(ModuleInfo moduleInfo)
        {
            // Marked first, so that a Run or LoadModule called from inside Initialize skips it.
            if (_startedModules.Contains(moduleInfo)) return;
            _startedModules.Add(moduleInfo);

            foreach (string dependency in moduleInfo.DependsOn)
            {
                LoadModule(dependency);
            }

            try
            {
                IModule module = (IModule)_container.Resolve(Type.GetType(moduleInfo.ModuleType, true));
                module.Initialize();
            }
            catch (Exception ex)
            {
                _loggerFacade.Log(string.Format(CultureInfo.CurrentCulture, "Module {0} failed to start: {1}", moduleInfo.ModuleName, ex), Category.Exception, Priority.High);
                throw;
            }
        }
    }
}
