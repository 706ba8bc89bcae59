/*
 * Plain data holder for one product an activation code can belong to. Licence's product table sets
 * Name, DownloadUrl and Prefix for each entry, compares Name with the running application's name
 * and uses DownloadUrl for a download link; Key is not set there.
 */
using System;
namespace Zennevia.Activation
{
    public class Product
    {
        private string _prefix;

        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; }
        }

        private Uri _url;

        public Uri DownloadUrl
        {
            get { return _url; }
            set { _url = value; }
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _key;

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
    }
}
