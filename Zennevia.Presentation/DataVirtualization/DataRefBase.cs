using System.ComponentModel;

namespace Zennevia.DataVirtualization
{
    /// <summary>
    /// Reference to an item whose data may be loaded later. Data is bindable: it raises
    /// PropertyChanged when the referenced data is replaced.
    /// </summary>
    /// <typeparam name="T">The data type.</typeparam>
    public abstract class DataRefBase<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the current data.
        /// </summary>
        public T Data
        {
            get { return GetData(); }
        }

        /// <summary>
        /// Returns the current data.
        /// </summary>
        public abstract T GetData();

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
