/*
 * Derives from ObservableCollection<T> without adding or changing any behaviour.
 */
using System.Collections.ObjectModel;

namespace Zennevia.Collections
{
    public class CustomObservableCollection<T> : ObservableCollection<T>
    {
    }
}
