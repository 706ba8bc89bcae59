/*
 * New, Open and Save document actions, reached from menu items, keyboard shortcuts and aggregator
 * events.
 */
using Zennevia.Modules.Projects.ViewModels;
using Zennevia.Modules.Projects.Models;

namespace Zennevia.Modules.Projects.Controllers
{
    public interface IProjectsController
    {
        void New();
        void Open(Zennevia.Composite.Infrastructure.OpenAction openAction);
        void Save();

    }
}
