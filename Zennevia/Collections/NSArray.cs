using System.Collections.Generic;

namespace Zennevia.Collections
{
    /// <summary>
    /// Property list array (plist &lt;array&gt;).
    /// </summary>
    public class NSArray : List<object>
    {
    }
}
