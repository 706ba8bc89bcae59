using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// Text box that runs its Command with the typed text on Enter. An empty text is passed as
    /// null, so Enter in an emptied box runs the search too.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        /// <summary>
        /// Identifies the Command dependency property.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(SearchTextBox), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the search command.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Searches on Enter.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            string text = string.IsNullOrEmpty(Text) ? null : Text;
            if (e.Key == Key.Enter && Command != null && Command.CanExecute(text))
            {
                Command.Execute(text);
            }
        }
    }
}
