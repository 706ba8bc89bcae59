using System;
using System.Globalization;
using System.Windows.Data;
using Zennevia.Wpf.Drawing.Cropping;


namespace Zennevia.Modules.BannerZest.Projects.Views
{
    /// <summary>
    /// Shows a crop setting's int crop type (0 fixed, 1 free) as the crop control's enum, and back.
    /// </summary>
    public class CropTypeEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            return (CropTypeEnum)(int)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return (int)(CropTypeEnum)value;
        }
    }
}
