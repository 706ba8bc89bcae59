/*
 * Shows a grouped view's size by taking the first item of the group as a Template and returning
 * its Size. It assumes every group holds at least one Template. Converting back yields null.
 */
using System;
using System.Windows.Data;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    public class GroupConverter : IValueConverter
    {
        #region IValueConverter Members

        public object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            CollectionViewGroup cvg = (CollectionViewGroup)value;
            Models.Template t = (Models.Template)cvg.Items[0];
            return t.Size;

        }

        #endregion IValueConverter Members
    }
}
