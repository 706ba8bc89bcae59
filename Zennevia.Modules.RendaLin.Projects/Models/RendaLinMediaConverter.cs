/*
 * Converts between file paths, shell files and RendaLinImage media. RendaLinMediaConverter builds
 * an image from a path string whose extension passes the FilterExtension setting.
 * RendaLinFileConverter turns a path into an IShellFile through ShellFactory, and turns an
 * IShellFile back into its absolute path or into a RendaLinImage for that path.
 */
using System;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Globalization;

using Zennevia.IO;
using Zennevia.MediaManager;
using Zennevia.MediaManager.IO;
using Zennevia.MediaManager.IO.Shell;
using Zennevia.Modules.RendaLin.Projects.Properties;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    /// <summary>
    /// Turns a path into a RendaLinImage only when its lowercased extension, such as ".jpg", is in
    /// the FilterExtension setting; any other path gives null.
    /// </summary>
    public class RendaLinMediaConverter : MediaConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var path = value as string;
            // Path.GetExtension keeps the leading dot, so "Photo.JPG" gives ".jpg", which is the
            // form checked against the setting.
            var extension = Path.GetExtension(path).ToLower();

            if(Settings.Default.FilterExtension.Contains(extension))
            {
                return new RendaLinImage(path);
            }

            return null;
        }
    }

    public class RendaLinFileConverter : TypeConverter
    {
        /// <summary>
        /// Only string and IMedia are reported as targets, and these are the two cases that
        /// ConvertTo handles.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {

            var result = destinationType.Equals(typeof(string));
            result = result || destinationType.Equals(typeof(IMedia));

            return result;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Any other destination type leaves result null.
            object result = null;
            var file = value as IShellFile;

            if(destinationType.Equals(typeof(string)))
            {
                result = file.AbsolutePath;
            }
            else if(destinationType.Equals(typeof(IMedia)))
            {
                // Builds the image straight from the file's absolute path, without the extension
                // filter that RendaLinMediaConverter applies.
                result = new RendaLinImage(file.AbsolutePath);
            }

            return result;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            IShellFile result = null;

            string path = value as string;

            // A null or non-string value yields null instead of a shell file.
            if(path!=null)
            {
                result = ShellFactory.Factory.CreateFile(path);
            }

            return result;
        }
    }
}
