/*
 * TypeConverter between shell files and either a path string or a media object. ConvertTo reads
 * the AbsolutePath of an IShellFile and returns it as is, or wraps it in a new Media. ConvertFrom
 * turns a path string into an IShellFile through the ShellFactory singleton.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Zennevia.MediaManager.IO;
using Zennevia.MediaManager.IO.Shell;
using Zennevia.IO;

namespace Zennevia.MediaManager.IO
{
    public class FileConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType.Equals(typeof(string))) || destinationType.Equals(typeof(IMedia));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            object obj = null;
            // A value that is not an IShellFile becomes null, and either conversion then throws
            // when it reads AbsolutePath.
            IShellFile file = value as IShellFile;

            if (destinationType.Equals(typeof(string)))
            {
                obj = file.AbsolutePath;
            }
            else if (destinationType.Equals(typeof(IMedia)))
            {
                obj = new Media(file.AbsolutePath);
            }

            // Any other destination type yields null.
            return obj;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            IShellFile file =null;
            string path = value as string;

            // A non-string value skips the factory and yields null.
            if (path != null)
            {
                file = ShellFactory.Factory.CreateFile(path);
            }

            return file;
        }
    }
}
