/*
 * Dockable panel that hosts the media list. When it is built with an event aggregator, an
 * ActivateEvent named "Media" toggles the panel between hidden and shown. Its IMainView data
 * context forwards to the WPF DataContext.
 */
using AvalonDock;
using Microsoft.Practices.Composite.Events;

namespace Zennevia.Modules.Medias.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : DockableContent, IMainView
    {
        private IEventAggregator _eventAgg;

        public MainView()
        {

            InitializeComponent();
        }

        /// <summary>
        /// The parameterless constructor only builds the XAML, so only panels created through this
        /// overload respond to activation. By default Unity chooses the constructor with the most
        /// parameters.
        /// </summary>
        public MainView(IEventAggregator eventAgg)
            : this()
        {
            _eventAgg = eventAgg;

            _eventAgg.GetEvent<Composite.Infrastructure.ActivateEvent<string>>().Subscribe(name =>
                                                  {
                                                      if (name == "Media")
                                                      {
                                                          ShowHide();
                                                      }
                                                  });

        }

        /// <summary>
        /// Shows the panel when it is hidden, hides it otherwise.
        /// </summary>
        public void ShowHide()
        {
            if (State == DockableContentState.Hidden)
                Show();
            else
                Hide();
        }

        #region Implementation of IMainView

        /// <summary>
        /// Explicit implementation that forwards to the inherited WPF property, so the module can
        /// bind the view model through the interface.
        /// </summary>
        object IMainView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion
    }
}
