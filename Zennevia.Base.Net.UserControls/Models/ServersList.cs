/*
 * Serializable observable list of Server items, adding nothing to its base.
 */
using Zennevia.Collections;
using Zennevia.Net;

namespace Zennevia.Wpf.Net.Models
{
    public class ServersList : SerializableObservableCollection<Server>
    {
        public ServersList()
        {}
    }
}
