using System;
using System.Collections.ObjectModel;

namespace Zennevia.Collections
{
    /// <summary>
    /// Observable collection kept in settings: marked serializable, written by XmlSerializer as
    /// a plain list of its items.
    /// </summary>
    [Serializable]
    public class SerializableObservableCollection<T> : ObservableCollection<T>
    {
    }
}
