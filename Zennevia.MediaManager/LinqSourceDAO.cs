using Zennevia.IO;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Zennevia.MediaManager
{
    /// <summary>
    /// Internal class with no members; nothing reads or writes through it.
    /// </summary>
    class LinqSourceDAO
    {
    }
}
