namespace Zennevia.Patterns
{
    /// <summary>
    /// One shared instance of T per process, created on first use.
    /// </summary>
    public static class Singleton<T>
        where T : new()
    {
        private static readonly object _sync = new object();
        private static bool _created;
        private static T _instance;

        public static T Instance
        {
            get
            {
                lock (_sync)
                {
                    if (!_created)
                    {
                        _instance = new T();
                        _created = true;
                    }
                    return _instance;
                }
            }
        }
    }
}
