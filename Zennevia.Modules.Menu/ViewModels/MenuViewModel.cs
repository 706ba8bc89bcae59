/*
 * Root view model of the menu. It listens for MenuActionEvent on the event aggregator and merges
 * each published MenuItemData into its list of top-level entries, keyed by Id.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Zennevia.Composite.Infrastructure;
using Microsoft.Practices.Composite.Events;
using Zennevia.Wpf.Events;



using System.Linq;

namespace Zennevia.Modules.Menu.ViewModels
{
    public class MenuViewModel : INotifyPropertyChanged, IMenuViewModel
    {
        private IEventAggregator _eventAggregator;
        public MenuViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Subscribing in the constructor means a menu published before this instance is
            // resolved is not received.
            _eventAggregator.GetEvent<MenuActionEvent>().Subscribe(AddMenu);
            MenuItems = new ObservableCollection<MenuItemViewModel>();
        }

        public void AddMenu(MenuItemData menu)
        {
            // Top-level entries are matched by Id. If two publishers both send Id "File", the
            // second call finds the first entry and appends its children there, and the entry
            // keeps the first Name.
            var menuItemViewModel = MenuItems.Where(item => item.Id == menu.Id).FirstOrDefault();
            if (menuItemViewModel == null)
            {
                menuItemViewModel = new MenuItemViewModel { Id = menu.Id, Name = menu.Name };
                MenuItems.Add(menuItemViewModel);
            }
            menuItemViewModel.Add(menu.MenuItems);
        }

        private ObservableCollection<MenuItemViewModel> _menuItems;
        public ObservableCollection<MenuItemViewModel> MenuItems
        {
            get
            {
                return _menuItems;
            }
            set
            {
                _menuItems = value;
                PropertyChanged.Notify(() => MenuItems);
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
