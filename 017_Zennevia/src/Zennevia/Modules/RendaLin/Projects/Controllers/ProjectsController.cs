using System.ComponentModel;
using Zennevia.Collections;
using Zennevia.IO;
using Zennevia.Logs;
using Zennevia.MediaManager.IO;
using Zennevia.Modules.RendaLin.Projects.Models;
using Zennevia.Modules.Projects.Controllers;
using Zennevia.Modules.Projects.Models;
using Zennevia.Modules.Projects.Services;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Regions;
using Unity;

namespace Zennevia.Modules.RendaLin.Projects.Controllers
{
    public class ProjectsController : Zennevia.Modules.Projects.Controllers.ProjectsController
    {
        /// <summary>
        /// The base controller takes care of registrations and regions. This subclass only changes
        /// how shell files are converted.
        /// </summary>
        public ProjectsController(
            IUnityContainer container,
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IProjectsManager projectManager)
            : base(container, regionManager, eventAggregator, projectManager)
        {
            // Registers RendaLinFileConverter for IShellFile at runtime, so every TypeDescriptor
            // lookup for that type in the process uses this converter from now on.
            TypeDescriptor.AddAttributes(typeof(IShellFile), new TypeConverterAttribute(typeof(RendaLinFileConverter)));
        }
    }
}
