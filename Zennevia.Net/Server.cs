/*
 * Holds the settings for one remote server (name, host, protocol, credentials, port, root folder
 * and web site) and raises a change notification whenever one is set. It writes itself to XML by
 * hand: WriteXml emits a fixed sequence of child elements, and ReadXml reads that same sequence
 * back in the same order through the property setters, so every loaded value also raises a
 * notification. Login and both passwords go through CryptPassword on the way out and the matching
 * Uncrypt calls on the way in. Clone returns a shallow copy with no listeners attached.
 */
using Zennevia.Crypts;
using Zennevia.Wpf.Events;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Security;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Zennevia.Net
{
    [Serializable]
    public class Server : IServer, INotifyPropertyChanged, ICloneable, IXmlSerializable
    {
        #region Fields
        protected string _name;
        protected string _host;
        protected string _protocol;
        protected string _login;
        protected string _password;
        protected SecureString _securePassword;
        protected int? _port;
        protected string _rootFolder;
        protected Uri _webSite;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties
        private string _id;
        public string Id
        {
            get
            {
                // The id is created lazily on first read, so a server that was never loaded still
                // gets a fresh GUID string, and the same value is returned from then on.
                if (_id == null)
                    _id = Guid.NewGuid().ToString();
                return _id;
            }
            set
            {
                _id = value;
                this.RaisePropertyChanged();
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                // Id is read here only for its side effect: it fixes the lazily generated id as
                // soon as a name is given.
                var id = Id;
                PropertyChanged.Notify(() => Name);
            }
        }
        public string Host
        {
            get
            {
                return _host;
            }
            set
            {
                _host = value;
                PropertyChanged.Notify(() => Host);
            }
        }
        public string Protocol
        {
            get
            {
                return _protocol;
            }
            set
            {
                _protocol = value;
                PropertyChanged.Notify(() => Protocol);
            }
        }
        public string Login
        {
            get
            {
                return _login;
            }
            set
            {
                _login = value;
                PropertyChanged.Notify(() => Login);
            }
        }
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                PropertyChanged.Notify(() => Password);
            }
        }
        [XmlIgnore, System.Reflection.Obfuscation(Feature = "renaming")]
        public SecureString SecurePassword
        {
            get
            {
                return _securePassword;
            }
            set
            {
                _securePassword = value;
                PropertyChanged.Notify(() => SecurePassword);
            }
        }
        [XmlIgnore]
        public int? Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
                PropertyChanged.Notify(() => Port);
            }
        }
        public string RootFolder
        {
            get
            {
                return _rootFolder;
            }
            set
            {
                _rootFolder = value;
                PropertyChanged.Notify(() => RootFolder);
            }
        }
        [XmlIgnore]
        public Uri WebSite
        {
            get
            {
                return _webSite;
            }
            set
            {
                _webSite = value;
                PropertyChanged.Notify(() => WebSite);
            }

        }
        #endregion

        #region IXmlSerializable

        /// <summary>
        /// No schema is offered; the element layout is fixed by ReadXml and WriteXml alone.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Steps into the wrapping element; WriteXml never writes that wrapper, because the
            // serializer supplies it.
            reader.ReadStartElement();
            // Each ReadElementString call requires the next element to have exactly this name, so
            // these reads must stay in the same order as the writes in WriteXml, or reading
            // throws.
            Id = reader.ReadElementString("Id");
            Name = reader.ReadElementString("Name");
            Protocol = reader.ReadElementString("Protocol");
            Host = reader.ReadElementString("Host");
            String portString = reader.ReadElementString("Port");
            // An empty Port element, which is what WriteXml writes for a null port, leaves Port
            // unassigned, so it keeps its previous value; "21" becomes 21, and non-numeric text
            // makes int.Parse throw.
            if(!string.IsNullOrEmpty(portString))
                Port = int.Parse(portString);
            RootFolder = reader.ReadElementString("RootFolder");
            // Login is stored encoded like the passwords, so it is decoded here with the same call
            // as Password.
            Login = reader.ReadElementString("Login").UncryptPasswordAsString();
            Password = reader.ReadElementString("Password").UncryptPasswordAsString();
            SecurePassword = reader.ReadElementString("SecurePassword").UncryptPassword();
            String uri = reader.ReadElementString("WebSite");
            // An empty WebSite element leaves WebSite untouched, and a malformed address makes the
            // Uri constructor throw.
            if (!string.IsNullOrEmpty(uri))
                WebSite = new Uri(uri);
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("Id", Id);
            writer.WriteElementString("Name", Name);
            writer.WriteElementString("Protocol", Protocol);
            writer.WriteElementString("Host", Host);
            // A null port is still written, as an empty Port element, because ReadXml always
            // expects one at this position.
            if(Port != null)
            {
                writer.WriteStartElement("Port");
                // The int is written as text, e.g. 21 as "21", which int.Parse turns back into 21
                // on reading.
                writer.WriteValue(Port.Value);
                writer.WriteEndElement();
            }
            else
                writer.WriteElementString("Port", null);
            writer.WriteElementString("RootFolder", RootFolder);
            writer.WriteElementString("Login", Login.CryptPassword());
            writer.WriteElementString("Password", Password.CryptPassword());
            writer.WriteElementString("SecurePassword", SecurePassword.CryptPassword());
            // WebSite is likewise always written, and left empty when null, to keep the element
            // sequence that ReadXml relies on.
            if (WebSite != null)
                writer.WriteElementString("WebSite", WebSite.ToString());
            else
                writer.WriteElementString("WebSite", null);
        }

        #endregion
        #region ICloneable

        public object Clone()
        {
            // MemberwiseClone copies every field by reference, so the copy shares the same
            // SecureString instance and, through the event field, the original's subscriber list.
            Server copy = MemberwiseClone() as Server;
            if (this.PropertyChanged != null)
            {
                // Removing each of the original's handlers from the copy leaves the copy with no
                // listeners, so changes made on the clone don't notify anyone watching the
                // original.
                foreach (var item in this.PropertyChanged.GetInvocationList())
                {
                    copy.PropertyChanged -= item as PropertyChangedEventHandler;
                }
            }
            return copy;
        }

        #endregion
    }
}
