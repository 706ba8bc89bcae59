using System.Collections.ObjectModel;

namespace Zennevia.Collections
{
    /// <summary>
    /// ObservableCollection that can be handed on as an IObservableCollection.
    /// </summary>
    public class CustomObservableCollection<T> : ObservableCollection<T>, IObservableCollection<T>
    {
    }
}
