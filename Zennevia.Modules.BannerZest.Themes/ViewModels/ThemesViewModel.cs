/*
 * Holds the list of themes from ThemesFactory and the current selection for the themes view. The
 * constructor subscribes to SelectEvent<ITheme>, so an aggregator must be supplied; each incoming
 * theme is mapped by Id to the factory instance. Running SelectionChangedCommand publishes the
 * current selection as a ChangedEvent<ITheme>.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Zennevia.BannerZest.ThemesManager;
using Zennevia.Composite.Infrastructure;
using Zennevia.Wpf;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Events;
using Microsoft.Practices.Composite.Events;
using Zennevia.Wpf.Controls;
using System.Windows.Controls;

namespace Zennevia.Modules.BannerZest.Themes.ViewModels
{
    public class ThemesViewModel : IThemesViewModel, INotifyPropertyChanged
    {
        protected ObservableCollection<ITheme> _themes;
        protected ITheme _selectedTheme;
        protected ICommand _selectionChangedCommand;
        protected IEventAggregator _aggregator;


        public ITheme SelectedTheme
        {
            get { return _selectedTheme; }
            set
            {
                // A null or unchanged value leaves the field as it is, but the notification is
                // raised in every case, so bound targets re-read the kept theme.
                if (_selectedTheme != value &&  value != null)
                {
                    _selectedTheme = value;
                }
                PropertyChanged.Notify(() => SelectedTheme);
            }
        }

        public ICommand SelectionChangedCommand
        {
            get
            {
                if (_selectionChangedCommand == null)
                {
                    // Created on first read and reused; it can always execute and runs
                    // ThemeSelected.
                    _selectionChangedCommand = new DelegateCommand(ThemeSelected, () => true);
                }

                return _selectionChangedCommand;
            }
            set { _selectionChangedCommand = value; }
        }

        public ThemesViewModel(IEventAggregator aggregator)
        {
            _aggregator = aggregator;
            _aggregator.GetEvent<SelectEvent<ITheme>>().Subscribe(SelectTheme);
        }

        public void SelectTheme(ITheme theme)
        {
            // The instance is looked up by Id so the selection is the factory's own object, the
            // one listed in Themes. A null theme is ignored.
            if (theme != null)
                SelectedTheme = ThemesFactory.Themes[theme.Id];
        }

        public ObservableCollection<ITheme> Themes
        {
            get
            {
                if (_themes == null)
                {
                    // Built once, on first read, as a copy of the factory's themes sorted by Name
                    // (for example B and A become A, B); themes added to the factory later are not
                    // listed.
                    _themes = new ObservableCollection<ITheme>(ThemesFactory.Themes.Values.OrderBy(f => f.Name));
                }
                return _themes;
            }
        }


        public void ThemeSelected()
        {
            if (SelectedTheme != null)
            {
                var settings = SelectedTheme.Settings;
            }
            // Published even when no theme is selected, in which case the payload is null.
            _aggregator.GetEvent<ChangedEvent<ITheme>>().Publish(SelectedTheme);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
