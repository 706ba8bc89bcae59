using System.ComponentModel;

namespace Zennevia.Splash
{
    /// <summary>
    /// Receives the progress messages sent while the program starts; the splash window binds to
    /// <see cref="Message"/>, the last one received.
    /// </summary>
    public class MessageListener : INotifyPropertyChanged
    {
        private static readonly MessageListener _instance = new MessageListener();

        private string _message;

        private MessageListener()
        {
        }

        /// <summary>
        /// Gets the shared instance.
        /// </summary>
        public static MessageListener Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Gets the last message received.
        /// </summary>
        public string Message
        {
            get { return _message; }
            private set
            {
                _message = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Message"));
                }
            }
        }

        /// <summary>
        /// Receives a message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void ReceiveMessage(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
