// Stand-in for Prism 2 (Microsoft.Practices.Composite.Modularity): IModule, ModuleAttribute, IModuleCatalog,
// ModuleCatalog (read from XAML), ModuleInfo, InitializationMode, IModuleManager, ModuleManager and the modularity
// exceptions. Works itself: the catalog is checked for duplicate names, unknown dependencies and cycles; the module
// manager creates each module through the Unity container and initializes it once, dependencies first.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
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

    public enum InitializationMode
    {
        /// <summary>
        /// Initialized as soon as the module manager runs.
        /// </summary>
        WhenAvailable,

        /// <summary>
        /// Initialized only when loaded by name.
        /// </summary>
        OnDemand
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

        public InitializationMode InitializationMode { get; set; }

        /// <summary>
        /// Names of the modules to initialize before this one.
        /// </summary>
        public Collection<string> DependsOn { get; set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        /// <summary>
        /// Checks the catalog: throws a <see cref="ModularityException"/> on a duplicate name, an unknown
        /// dependency or a cycle.
        /// </summary>
        void Initialize();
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
        /// Reads a catalog from the XAML resource at <paramref name="builderResourceUri"/>.
        /// </summary>
        public static ModuleCatalog CreateFromXaml(Uri builderResourceUri)
        {
            StreamResourceInfo streamInfo = Application.GetResourceStream(builderResourceUri);
            if (streamInfo != null && streamInfo.Stream != null)
            {
                return CreateFromXaml(streamInfo.Stream);
            }
            return null;
        }

        public static ModuleCatalog CreateFromXaml(Stream xamlStream)
        {
            if (xamlStream == null) throw new ArgumentNullException("xamlStream");

            using (XamlXmlReader reader = new XamlXmlReader(xamlStream, new CatalogSchemaContext()))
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

        public void Initialize()
        {
            List<string> names = new List<string>();
            foreach (ModuleInfo moduleInfo in _items)
            {
                if (names.Contains(moduleInfo.ModuleName))
                    throw new ModularityException(moduleInfo.ModuleName, string.Format(CultureInfo.CurrentCulture, "A duplicated module with name {0} has been found in the catalog.", moduleInfo.ModuleName));
                names.Add(moduleInfo.ModuleName);
            }

            foreach (ModuleInfo moduleInfo in _items)
            {
                foreach (string dependency in moduleInfo.DependsOn)
                {
                    if (!names.Contains(dependency))
                        throw new ModularityException(moduleInfo.ModuleName, string.Format(CultureInfo.CurrentCulture, "Module {0} depends on module {1}, which is not in the catalog.", moduleInfo.ModuleName, dependency));
                }
            }

            foreach (ModuleInfo moduleInfo in _items)
            {
                CheckForCycle(moduleInfo, new List<string>());
            }
        }

        private void CheckForCycle(ModuleInfo moduleInfo, List<string> path)
        {
            if (path.Contains(moduleInfo.ModuleName))
                throw new ModularityException(moduleInfo.ModuleName, string.Format(CultureInfo.CurrentCulture, "At least one cyclic dependency has been found in the module catalog, through module {0}.", moduleInfo.ModuleName));

            path.Add(moduleInfo.ModuleName);
            foreach (string dependency in moduleInfo.DependsOn)
            {
                CheckForCycle(_items.First(m => m.ModuleName == dependency), path);
            }
            path.Remove(moduleInfo.ModuleName);
        }
    }

    public interface IModuleManager
    {
        /// <summary>
        /// Initializes every module that is WhenAvailable and not yet started.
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
            _moduleCatalog.Initialize();

            foreach (ModuleInfo moduleInfo in _moduleCatalog.Modules.ToList())
            {
                if (moduleInfo.InitializationMode == InitializationMode.WhenAvailable)
                {
                    LoadModuleWithDependencies(moduleInfo);
                }
            }
        }

        public void LoadModule(string moduleName)
        {
            ModuleInfo moduleInfo = _moduleCatalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);
            if (moduleInfo == null)
                throw new ModuleNotFoundException(moduleName, string.Format(CultureInfo.CurrentCulture, "Module {0} was not found in the catalog.", moduleName));

            LoadModuleWithDependencies(moduleInfo);
        }

        private void LoadModuleWithDependencies(ModuleInfo moduleInfo)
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
                Type moduleType = Type.GetType(moduleInfo.ModuleType, true);
                IModule module = (IModule)_container.Resolve(moduleType);
                module.Initialize();
            }
            catch (Exception ex)
            {
                Exception moduleException = ex as ModuleInitializeException
                    ?? new ModuleInitializeException(moduleInfo.ModuleName, string.Format(CultureInfo.CurrentCulture, "An exception occurred while initializing module {0}: {1}", moduleInfo.ModuleName, ex.Message), ex);
                _loggerFacade.Log(moduleException.ToString(), Category.Exception, Priority.High);
                throw moduleException;
            }
        }
    }

    /// <summary>
    /// A fault in the module catalog or while loading a module.
    /// </summary>
    public class ModularityException : Exception
    {
        public ModularityException(string moduleName, string message)
            : this(moduleName, message, null)
        {
        }

        public ModularityException(string moduleName, string message, Exception innerException)
            : base(message, innerException)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; private set; }
    }

    public class ModuleInitializeException : ModularityException
    {
        public ModuleInitializeException(string moduleName, string message, Exception innerException)
            : base(moduleName, message, innerException)
        {
        }
    }

    public class ModuleNotFoundException : ModularityException
    {
        public ModuleNotFoundException(string moduleName, string message)
            : base(moduleName, message)
        {
        }
    }
}
