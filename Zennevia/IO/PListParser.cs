using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Zennevia.IO
{
    public static class PListParser
    {
        /// <summary>
        /// Reads a property list whose root is a dict (one-item list) or an array of dicts. Arrays
        /// of dicts, and empty arrays, come back as List&lt;Dictionary&lt;string, object&gt;&gt;.
        /// </summary>
        public static List<Dictionary<string, object>> Parse(string path)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            foreach (XElement element in PListReader.ReadRoot(path))
            {
                object value = PListReader.ReadValue(element, true);
                Dictionary<string, object> dictionary = value as Dictionary<string, object>;
                if (dictionary != null)
                {
                    result.Add(dictionary);
                }
                else
                {
                    result.AddRange(((IEnumerable<object>)value).Cast<Dictionary<string, object>>());
                }
            }
            return result;
        }
    }
}
