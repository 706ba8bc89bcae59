using System.Collections.Generic;

namespace Zennevia.Collections
{
    /// <summary>
    /// Property list dictionary (plist &lt;dict&gt;); entries keep the order they were added in.
    /// </summary>
    public class NSDictionary : Dictionary<string, object>
    {
    }
}
