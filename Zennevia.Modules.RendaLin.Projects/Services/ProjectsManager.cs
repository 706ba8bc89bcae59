/*
 * Exposes the shared projects manager under this module's namespace, passing the Unity container
 * straight to the base class and adding no behaviour.
 */
using Zennevia.Modules.RendaLin.Projects.ViewModels;
using Zennevia.Modules.Projects.Models;
using Zennevia.Modules.Projects.Services;
using Unity;
using System.Windows.Forms;

namespace Zennevia.Modules.RendaLin.Projects.Services
{
    public class ProjectsManager : Zennevia.Modules.Projects.Services.ProjectsManager
    {
        public ProjectsManager(IUnityContainer container)
            : base(container)   { }    
    
    
    }
}
