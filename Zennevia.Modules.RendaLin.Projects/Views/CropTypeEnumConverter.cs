/*
 * WPF value converter that turns an integer binding value into a CropTypeEnum and turns it back
 * into an integer.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Zennevia.IO;
using Zennevia.Wpf.Drawing.Cropping;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    public class CropTypeEnumConverter : IValueConverter
    {
        #region IValueConverter Membres
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This unboxes directly to int, so the source must be a boxed int; null or another
            // numeric type such as long throws here.
            int val = (int)value;
            return (CropTypeEnum)val;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int) value;
        }
        #endregion        
    }        
}
