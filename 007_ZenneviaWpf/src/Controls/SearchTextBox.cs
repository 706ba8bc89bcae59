using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// Text box that runs its Command with the typed text on Enter or after a pause in typing. An
    /// empty text is passed as null, so clearing the box runs the search too.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        /// <summary>
        /// Identifies the Command dependency property.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(SearchTextBox), new UIPropertyMetadata(null));

        private readonly DispatcherTimer _typingTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchTextBox"/> class.
        /// </summary>
        public SearchTextBox()
        {
            _typingTimer = new DispatcherTimer();
            _typingTimer.Interval = TimeSpan.FromMilliseconds(500);
            _typingTimer.Tick += (sender, e) => Search();
        }

        /// <summary>
        /// Gets or sets the search command.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Restarts the pause timer on each change.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            _typingTimer.Stop();
            _typingTimer.Start();
        }

        /// <summary>
        /// Searches at once on Enter.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
            {
                Search();
            }
        }

        private void Search()
        {
            _typingTimer.Stop();
            string text = string.IsNullOrEmpty(Text) ? null : Text;
            if (Command != null && Command.CanExecute(text))
            {
                Command.Execute(text);
            }
        }
    }
}
