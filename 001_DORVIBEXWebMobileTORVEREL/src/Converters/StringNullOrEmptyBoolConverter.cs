using System;
using System.Globalization;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Converters
{
    /// <summary>
    /// True when the bound text is neither null nor empty, e.g. to show a label only when it has text.
    /// </summary>
    public class StringNullOrEmptyBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
