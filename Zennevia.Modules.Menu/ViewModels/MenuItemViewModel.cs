/*
 * Holds one menu entry and builds its subtree from MenuItemData. Add walks the data list
 * recursively. A custom entry puts its content object straight into the children collection, and
 * any other entry becomes a new MenuItemViewModel whose own children are filled by the same
 * method. Only Name and IsChecked raise PropertyChanged; the other properties are plain
 * auto-properties.
 */
using System.ComponentModel;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Zennevia.Composite.Infrastructure;
using Zennevia.Wpf.Events;

namespace Zennevia.Modules.Menu.ViewModels
{
    public class MenuItemViewModel : INotifyPropertyChanged, IMenuItemViewModel
    {

        public MenuItemViewModel()
        {
            MenuItemsViewModel = new ObservableCollection<object>();
        }

        /// <summary>
        /// Appends to the existing children rather than replacing them, so calling it twice with
        /// the same list adds the entries twice. The list and every nested MenuItems list must be
        /// non-null, because foreach over null throws.
        /// </summary>
        public void Add(IList<MenuItemData> menuItemsData)
        {
            foreach (var item in menuItemsData)
            {
                // Custom content is not wrapped, so the view receives the raw object in place of a
                // menu item view model.
                if (item.IsCustom)
                    MenuItemsViewModel.Add(item.CustomContent);
                else
                {
                    var menuItemViewModel = new MenuItemViewModel
                    {
                        Name = item.Name,
                        Id = item.Id,
                        Command = item.Command,
                        CommandParameter = item.CommandParameter,
                        InputGestureText = item.InputGestureText,
                        IsSeparator = item.IsSeparator,
                        IsCustom = item.IsCustom,
                        CustomContent = item.CustomContent
                    };

                    // Builds the child's whole subtree before the child is attached to this
                    // entry's collection.
                    menuItemViewModel.Add(item.MenuItems);
                    MenuItemsViewModel.Add(menuItemViewModel);
                }
            }
        }

        public object CustomContent
        {
            get;
            set;
        }


        public string InputGestureText
        {
            get;
            set;
        }

        public ICommand Command
        {
            get;
            set;
        }

        public object CommandParameter
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                PropertyChanged.Notify(() => Name);
            }
        }

        public bool IsSeparator
        {
            get;
            set;
        }

        public bool IsCustom
        {
            get;
            set;
        }

        public ObservableCollection<object> MenuItemsViewModel
        {
            get;
            set;
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                PropertyChanged.Notify(() => IsChecked);
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
