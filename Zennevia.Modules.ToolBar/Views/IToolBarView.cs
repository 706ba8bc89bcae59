/*
 * Interface mapped to ToolBarView in the container, exposing only its data context.
 */
using Microsoft.Practices.Composite.Modularity;

namespace Zennevia.Modules.ToolBar.Views
{
    public interface IToolBarView
    {
        object DataContext { get; set; }

    }
}
