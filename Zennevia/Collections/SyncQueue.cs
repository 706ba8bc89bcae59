using System.Collections.Concurrent;

namespace Zennevia.Collections
{
    /// <summary>
    /// Queue that several threads can use at once.
    /// </summary>
    public class SyncQueue<T> : ConcurrentQueue<T>
    {
    }
}
