/*
 * Contract for the menu's root view model: its top-level entries and a way to merge published menu
 * data into them.
 */
using System.Collections.ObjectModel;
using Zennevia.Composite.Infrastructure;


namespace Zennevia.Modules.Menu.ViewModels
{
    internal interface IMenuViewModel
    {
        void AddMenu(MenuItemData menu);
        ObservableCollection<MenuItemViewModel> MenuItems
        {
            get;
            set;
        }
    }
}
