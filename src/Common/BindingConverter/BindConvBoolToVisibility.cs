using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Common.BindingConverter
{
    /// <summary>
    /// True shows the element, false collapses it.
    /// </summary>
    public class BindConvBoolToVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a boolean true, null included, collapses the element.
            return value is bool visible && visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both give false, so a round trip cannot tell them apart.
            return value is Visibility visibility && visibility == Visibility.Visible;
        }
    }
}
