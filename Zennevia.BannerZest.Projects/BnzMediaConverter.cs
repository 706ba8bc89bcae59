using System;
using System.Linq;
using System.ComponentModel;
using Zennevia.MediaManager.IO;
using Zennevia.IO;
using System.Windows.Controls;
using System.Globalization;
using System.IO;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// MediaConverter used by the media manager to create BnzImage of the files choosen
    /// </summary>
    public class BnzMediaConverter : MediaConverter
    {
        #region MediaConverter Members

        /// <summary>
        /// Converts the media to specific type.
        /// </summary>
        /// <param name="context">A formatter context.</param>
        /// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
        /// <param name="value">The string to convert to media.</param>
        /// <returns>A <see cref="IMedia"/> object or null.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A value that is not a string gives null.
            string path = value as string;

            var extensions = Properties.Settings.Default.FilterExtension;
            // Only extensions listed in the FilterExtension setting are turned into images; the
            // compare is done in lower case, so the listed values must be lower case too.
            if (path != null && extensions.Contains(Path.GetExtension(path).ToLower()))
            {
                return new BnzImage(path);
            }

            return null;
        }

        #endregion
    }
}
