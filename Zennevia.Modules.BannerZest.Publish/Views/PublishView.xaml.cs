using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Zennevia.Modules.BannerZest.Publish.Views
{
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;


    /// <summary>
    /// Interaction logic for PublishView.xaml
    /// </summary>
    public partial class PublishView : UserControl, IPublishView
    {
        // Keys to exclude
        private List<string> _excludeKeys = new List<string>() { "?", "|", ":", "<", ">", "*", "\"" };
        // Class handlers hold for every PublishView, so they are registered on the first load only.
        private static bool _handlersRegistered;


        public PublishView()
        {
			this.InitializeComponent();
        }

        /// <summary>
        /// Registers a class handler for every routed event known to the EventManager, so each
        /// routed event under this view is logged.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_handlersRegistered)
            {
                return;
            }
            _handlersRegistered = true;
            // We iterate through all RoutedEvents.
            foreach (RoutedEvent routedEvent in EventManager.GetRoutedEvents())
            {
                // "The following handler implementation handles every routed event that is raised at
                //  the positions anywhere underneath the UIElement to add an event handler for."
                EventManager.RegisterClassHandler(
                  typeof(PublishView),
                  routedEvent,
                  new RoutedEventHandler(handler));
            }
        }

        // "This handler just prints the event that is routed through"
        internal static void handler(object sender, RoutedEventArgs e)
        {
            // Writes the source and event name to the console for each routed event passing
            // through the view.
            Console.WriteLine(e.OriginalSource + "=>" + e.RoutedEvent);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Any failure to launch the link target is swallowed, so a bad URI leaves the event
            // unhandled instead of throwing.
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                e.Handled = true;
            }
            catch{}
        }

        private void TextBlock_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.LeftShift)
            {
                var converter = new KeyConverter();
                var key = converter.ConvertToString(e.Key)[0];
            }
        }

        /// <summary>
        /// Blocks typed characters that are not allowed in file names, such as "?" or ":", in the
        /// text boxes using this handler.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The check compares the whole input text, so a composition holding several characters
            // at once is not filtered.
            if (this._excludeKeys.Contains(e.Text))
            {
                e.Handled = true;
            }
        }

        object IPublishView.DataContext
        {
            get
            {
                return this.DataContext;
            }

            set
            {
                this.DataContext = value;
            }
        }
    }
}
