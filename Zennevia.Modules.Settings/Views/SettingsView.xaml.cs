using System.Windows.Controls;
using System.Windows;
using Microsoft.Practices.Composite.Events;
using Zennevia.Settings.DataModels;
using Zennevia.Collections;
using Zennevia.Modules.Settings.ViewModels;
using Zennevia.Modules.Settings.Properties;

namespace Zennevia.Modules.Settings.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl, ISettingsView
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation lets code holding only ISettingsView set the view model, which
        /// then becomes the WPF DataContext.
        /// </summary>
        object ISettingsView.DataContext
        {
            get { return DataContext;}
            set { DataContext = value;}
        }

        /// <summary>
        /// Applies the preset chosen in the list. The first selection, made when the list is bound,
        /// replaces nothing and applies nothing, so the loaded values stay.
        /// </summary>
        private void PresetSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            if (e.RemovedItems.Count > 0)
                ((PresetPopupButton)comboBox.DataContext).SetPresetCommand.Execute(comboBox.SelectedItem);
        }
    }
}
