using System;
using System.Globalization;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Converters
{
    /// <summary>
    /// Shows or collapses a grid row or column: true gives Auto, false a zero size.
    /// </summary>
    public class BoolGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? GridLength.Auto : new GridLength(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is GridLength length && (length.IsAuto || length.Value > 0);
        }
    }
}
