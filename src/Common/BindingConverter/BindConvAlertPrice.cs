using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Common.BindingConverter
{
    /// <summary>
    /// Colours a price red when the bound alert flag is true; otherwise the text keeps its
    /// normal colour.
    /// </summary>
    public class BindConvAlertPrice : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool alert && alert ? Brushes.Red : DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
