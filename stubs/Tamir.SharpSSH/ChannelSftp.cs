// Stand-in for Tamir.SharpSSH (Tamir.SharpSsh.jsch and Tamir.SharpSsh.java): ChannelSftp.LsEntry (getFilename,
// getLongname), SftpException (id, message) and java.String (startsWith, conversion to string). Plain.
using System;

namespace Tamir.SharpSsh.jsch
{
    public class ChannelSftp
    {
        public class LsEntry
        {
            private readonly string _filename;
            private readonly string _longname;

            public LsEntry(string filename, string longname)
            {
                _filename = filename;
                _longname = longname;
            }

            public java.String getFilename()
            {
                return new java.String(_filename);
            }

            public java.String getLongname()
            {
                return new java.String(_longname);
            }
        }
    }

    public class SftpException : Exception
    {
        public int id;
        public string message;

        public SftpException(int id, string message)
            : base(message)
        {
            this.id = id;
            this.message = message;
        }
    }
}

namespace Tamir.SharpSsh.java
{
    public class String
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value;
        }

        public bool startsWith(string prefix)
        {
            return _value.StartsWith(prefix, StringComparison.Ordinal);
        }

        public override string ToString()
        {
            return _value;
        }

        public static implicit operator string(String value)
        {
            return value == null ? null : value._value;
        }
    }
}
