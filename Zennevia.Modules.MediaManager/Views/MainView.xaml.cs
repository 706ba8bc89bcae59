/*
 * Dockable AvalonDock panel that hosts the media manager control and binds it to the injected
 * controller. The panel's visibility is toggled by ShowHide, which three routes reach: an
 * ActivateEvent whose name is "Explorer", a View > Explorer menu item published through
 * MenuActionEvent, and a Ctrl+Shift+E key binding on the main window. The injecting constructor
 * needs Application.Current.MainWindow to be set already, because it adds that key binding.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Zennevia.Composite.Infrastructure;
using Zennevia.Wpf;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Controls.MediaManager;
using AvalonDock;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Events;

namespace Zennevia.Modules.MediaManager.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : DockableContent, IMainView
    {
        #region Members
        private IEventAggregator _eventAgg;
        #endregion

        public MainView()
        {
            InitializeComponent();
        }

        public MainView(IEventAggregator eventAgg, IControler controler)
        {
            InitializeComponent();
            // This must come after InitializeComponent, which creates the named child control from
            // the markup.
            _mediaManager.DataContext = controler;

            _eventAgg = eventAgg;

            // Subscribe to the Activation event
            _eventAgg.GetEvent<ActivateEvent<string>>().Subscribe(name => { if (name == "Explorer") { ShowHide(); } });

            // Publish to the Menu
            MenuItemData viewMenuItem = new MenuItemData { Id = "View", Name = "View" };
            // The gesture text matches the KeyGesture property; the key binding added below is
            // what actually reacts to the keys.
            MenuItemData mediaManagerMenuItem = new MenuItemData { Id = "Explorer", Name = "Explorer", InputGestureText = "Ctrl+Shift+E", Command = new DelegateCommand(() => ShowHide())};
            viewMenuItem.MenuItems.Add(mediaManagerMenuItem);
            _eventAgg.GetEvent<MenuActionEvent>().Publish(viewMenuItem);

            // Add Shortcuts
            var kb = new KeyBinding(new DelegateCommand(() => ShowHide()), KeyGesture);
            Application.Current.MainWindow.InputBindings.Add(kb);
        }

        /// <summary>
        /// The shortcut that shows or hides the panel.
        /// </summary>
        public KeyGesture KeyGesture
        {
            // Each read returns a new KeyGesture instance with the same keys.
            get { return new KeyGesture(Key.E, ModifierKeys.Control | ModifierKeys.Shift); }
        }

        /// <summary>
        /// Shows the panel when it is hidden, hides it otherwise.
        /// </summary>
        public void ShowHide()
        {
            // Only the Hidden state shows the panel; any other state, docked or floating, hides
            // it.
            if (State == DockableContentState.Hidden)
                Show();
            else
                Hide();
        }

        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
        }

        #region IMainView Implementation
        /// <summary>
        /// The explicit implementation forwards to the element's own DataContext, so callers using
        /// the interface set the real WPF binding context.
        /// </summary>
        object IMainView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }

        void IMainView.ShowHide()
        {
            ShowHide();
        }
        #endregion
    }
}
