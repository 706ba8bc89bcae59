/*
 * Describes one entry of a menu tree: its text, identifier, check state, command with parameter
 * and shortcut text, and the child entries shown beneath it.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;


namespace Zennevia.Modules.Menu.ViewModels
{
    internal interface IMenuItemViewModel
    {
        string Id
        {
            get;
            set;
        }

        bool IsChecked
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as object because a child may be a nested item view model or raw custom content.
        /// </summary>
        ObservableCollection<object> MenuItemsViewModel
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }

        ICommand Command
        {
            get;
            set;
        }

        object CommandParameter
        {
            get;
            set;
        }

        string InputGestureText
        {
            get;
            set;
        }
    }
}
