namespace Zennevia.Collections
{
    /// <summary>
    /// Pair of values that can be set after construction, unlike System.Tuple.
    /// </summary>
    public class Tuple<T1, T2>
    {
        public T1 Item1 { get; set; }

        public T2 Item2 { get; set; }
    }
}
