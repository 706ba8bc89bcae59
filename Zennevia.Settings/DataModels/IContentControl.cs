using System.Collections.Generic;

namespace Zennevia.Settings.DataModels
{
    /// <summary>
    /// Control that holds child controls of type T.
    /// </summary>
    public interface IContentControl<T> : IControl where T : IControl
    {
        IList<T> Items
        {
            get;
        }

        void Add(T control);
        IEnumerable<IControl> GetControls();
    }

    /// <summary>
    /// Control that holds child controls of any kind.
    /// </summary>
    public interface IContentControl : IContentControl<IControl>
    {
    }
}
