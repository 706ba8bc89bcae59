using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Zennevia.Collections
{
    /// <summary>
    /// A list that reports changes to its items and to its own properties.
    /// </summary>
    public interface IObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
    }
}
