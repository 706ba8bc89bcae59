using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zennevia.Modules.WebBrowser.ViewModels;

namespace Zennevia.Modules.WebBrowser.Views
{
    /// <summary>
    /// Shows the page of its WebBrowserViewModel DataContext: gives the page the view model's
    /// ObjectForScripting, navigates to its Source in code (the browser's Source is not bound) and
    /// runs the view model's script calls.
    /// </summary>
    public partial class WebBrowserView : UserControl
    {
        private WebBrowserViewModel _viewModel;

        public WebBrowserView()
        {
            InitializeComponent();
        }

        internal object InvokeScript(string scriptName, object[] args)
        {
            return browser.InvokeScript(scriptName, args);
        }

        /// <summary>
        /// Loads the view model's Source; nothing while the view is not loaded or has no source.
        /// </summary>
        internal void Navigate()
        {
            if (IsLoaded && _viewModel != null && !string.IsNullOrEmpty(_viewModel.Source))
            {
                browser.Navigate(new Uri(_viewModel.Source));
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                if (_viewModel.View == this)
                    _viewModel.View = null;
            }

            _viewModel = DataContext as WebBrowserViewModel;

            if (_viewModel != null)
            {
                _viewModel.View = this;
                _viewModel.PropertyChanged += ViewModel_PropertyChanged;
                browser.ObjectForScripting = _viewModel.ObjectForScripting;
                Navigate();
            }
        }

        /// <summary>
        /// Only the first load navigates; a view shown again keeps its page.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (browser.Source == null)
                Navigate();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Source")
            {
                Navigate();
            }
        }
    }
}
