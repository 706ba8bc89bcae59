using System;
using System.Linq;
using System.ComponentModel;
using System.Globalization;

namespace Zennevia.MediaManager.IO
{
    /// <summary>
    /// this converter convert a libary media to file and vice versa
    /// </summary>
    public class MediaConverter : TypeConverter
    {
        #region TypeConverter Members

        /// <summary>
        /// Determines whether this instance can convert to.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // String and IMedia are both accepted targets: ConvertTo gives the path string, or the
            // media itself.
            return (destinationType.Equals(typeof(string)) || destinationType.Equals(typeof(IMedia)));
        }

        /// <summary>
        /// Converts the library media to the specified destination type.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A value that is not IMedia becomes null here, and asking it for the path throws.
            IMedia media = value as IMedia;
            if (destinationType == typeof(IMedia))
                return media;
            return media.File.AbsolutePath;
        }

        /// <summary>
        /// Convert from a file to a library media
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Non-string input is passed on as a null path to the Media constructor.
            string path = value as string;
            return new Media(path);
        }

        #endregion
    }
}
