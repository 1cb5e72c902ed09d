using System;
using System.Globalization;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Converters
{
    /// <summary>
    /// Negates a bool both ways; a non-bool value counts as false.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
