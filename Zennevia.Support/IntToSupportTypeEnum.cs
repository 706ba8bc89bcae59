/*
 * A WPF value converter that shifts between the one-based SupportTypeEnum values and a zero-based
 * integer such as a list index.
 */
namespace Zennevia.Support
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class IntToSupportTypeEnum : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed SupportTypeEnum unboxes to int, so Feature (2) becomes 1.
            return (int)value - 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Index 0 maps back to BugReport (1).
            return (SupportTypeEnum) ((int)value + 1);
        }

        #endregion
    }
}
