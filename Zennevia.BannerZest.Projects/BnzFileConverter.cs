using System;
using System.Linq;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using System.ComponentModel;
using System.Globalization;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// FileConverter used by the media manager to create BnzImage of the files choosen
    /// </summary>
    public class BnzFileConverter : FileConverter
    {
        /// <summary>
        /// Converts the media into anything needed.
        /// </summary>
        /// <param name="context">A formatter context.</param>
        /// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
        /// <param name="value">The System.Object to convert.</param>
        /// <param name="destinationType">The System.Type to convert the source parameter to.</param>
        /// <returns>An property editor.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Any destination type other than string or IMedia gives null.
            object result = null;
            // Null when the value is not an IShellFile, so the IMedia branch then throws a
            // NullReferenceException.
            IShellFile file = value as IShellFile;

            // use the file given
            // determine return type and convert
            if (destinationType.Equals(typeof(string)))
            {
                // convert the media to a string
                result = file.AbsolutePath;
            }
            else if (destinationType.Equals(typeof(IMedia)))
            {
                // create an image from the file
                result = new BnzImage(file.AbsolutePath);
            }

            return result;
        }
    }
}
