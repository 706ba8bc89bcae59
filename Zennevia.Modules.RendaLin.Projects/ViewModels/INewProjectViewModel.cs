/*
 * New-project view model that exposes recent projects and a settable back-reference to its
 * creation window.
 */
using System.Collections.Generic;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public interface INewProjectViewModel
    {
        IEnumerable<RecentFile> RecentProjects { get; }
        ICreateWindowViewModel Parent { get; set; }
    }
}
