using System;
using System.ComponentModel;
using System.Linq;
using Zennevia.Collections;
using Zennevia.Composite.Infrastructure;
using Zennevia.Settings;
using Zennevia.Settings.DataModels;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Zennevia.Modules.Settings.Properties;
using System.Collections.Generic;

namespace Zennevia.Modules.Settings.ViewModels
{
    /// <summary>
    /// Settings view model.
    /// </summary>
    public class SettingsViewModel : ISettingsViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Settings
        /// </summary>
        protected ISettings _settings;
        /// <summary>
        /// Get or set settings
        /// </summary>
        public ISettings Settings
        {
            get { return _settings; }
            set
            {
                if (_settings != value)
                {
                    // Persist the expand states gathered for the previous settings set before
                    // switching to another; its controls stop reporting here.
                    if (_settings != null)
                    {
                        Properties.Settings.Default.Save();
                        foreach (IControl item in _settings.GetControls())
                            item.PropertyChanged -= SettingsPropertyChanged;
                    }

                    _settings = value;


                }


                // This block also runs when the same settings object is assigned again, so it
                // re-applies the stored expand states.
                if (_settings != null)
                {

                    IContentControl contentControl = Settings.Control as IContentControl;
                    if (contentControl != null)
                        foreach (IControl item in contentControl.GetControls())
                        {
                            // Removing before adding keeps exactly one subscription per control
                            // when the same settings are assigned again.
                            item.PropertyChanged -= SettingsPropertyChanged;
                            item.PropertyChanged += SettingsPropertyChanged;
                        }

                    if (Properties.Settings.Default.Sections == null)
                        Properties.Settings.Default.Sections = new ThemesSections();

                    // The first time a settings Id is seen, seed its entry from the current expand
                    // states. When two sections share a title, only the first one is kept.
                    if (!Properties.Settings.Default.Sections.ContainsKey(_settings.Id))
                    {
                        IEnumerable<SectionDetails> filtered = _settings.GetControls().OfType<Section>().Select(section => new SectionDetails { Name = section.Title, IsExpanded = section.IsExpanded });

                        SerializableDictionary<string, SectionDetails> dict = new SerializableDictionary<string, SectionDetails>();

                        foreach (SectionDetails item in filtered)
                            if (!dict.Keys.Contains(item.Name))
                                dict.Add(item.Name, item);

                        Properties.Settings.Default.Sections.Add(_settings.Id, dict);
                    }

                    // If a section title is missing from the stored entry, all stored sets are
                    // cleared and saved, and the loop stops. Sections handled before it keep their
                    // restored state.
                    foreach (Section section in _settings.GetControls().OfType<Section>())
                        if (Properties.Settings.Default.Sections[_settings.Id].ContainsKey(section.Title))
                            section.IsExpanded = Properties.Settings.Default.Sections[_settings.Id][section.Title].IsExpanded;
                        else
                        {
                            Properties.Settings.Default.Sections.Clear();
                            Properties.Settings.Default.Save();
                            break;
                        }
                }


                // Raised on every assignment, even when the value did not change.
                OnPropertyChanged("Settings");
            }
        }
        /// <summary>
        ///  Event aggregator
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsViewModel"/>
        /// </summary>
        public SettingsViewModel()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsViewModel"/>
        /// </summary>
        /// <param name="eventAggregator"><see cref="IEventAggregator"/></param>
        public SettingsViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            // Every LoadedEvent replaces the shown settings through the setter.
            _eventAggregator.GetEvent<LoadedEvent<ISettings>>().Subscribe(SettingsLoaded);


        }

        /// <summary>
        /// Settings loaded delegate.
        /// </summary>
        /// <param name="settings"><see cref="ISettings"/></param>
        private void SettingsLoaded(ISettings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Settings property changed delegate.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e"><see cref="PropertyChangedEventArgs"/></param>
        private void SettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IControl control = sender as IControl;

            if (control is Section)
            {
                ISection section = control as ISection;

                // After the clear, the map is empty, so expand changes are ignored until the next
                // load seeds it again.
                if (Properties.Settings.Default.Sections.Count > 0)
                    Properties.Settings.Default.Sections[_settings.Id][section.Title].IsExpanded = section.IsExpanded;
                return;
            }

            // Any control other than a section broadcasts its current key/value pairs as a list.
            _eventAggregator.GetEvent<SettingsChangedEvent>().Publish(control.GetKeysValues().ToList());
        }

        /// <summary>
        /// Property changed event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// On property changed. Called any time a property is changed.
        /// </summary>
        /// <param name="propertyName">Property name which has changed.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); // bindings will pick this up...
        }

    }
}
