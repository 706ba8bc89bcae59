/*
 * Binding converter between Mode and its integer value. Convert unboxes the value as int and
 * ConvertBack casts an int back to Mode, so 2 maps to the Mode whose value is 2.
 */
using Zennevia.Modules.RendaLin.Projects.ViewModels;
using System;
using System.Windows.Data;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    public class ModeEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (int)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Mode)value;
        }
    }
}
