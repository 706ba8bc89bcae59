/*
 * Contract for the main explorer view: a ShowHide operation and a settable data context.
 */
using System.Windows.Controls;

namespace Zennevia.Modules.Explorer.Views
{
    public interface IMainView
    {
        void ShowHide();

        object DataContext { get; set; }
    }
}
