/*
 * Normalizes text for display: dates become month/day/year, member numbers lose their hyphens, and
 * phone numbers are split into dashed groups.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;

    public class StringFormatService : IStringFormatService
    {
        private readonly string[] _DateFormats;

        public StringFormatService()
        {
            _DateFormats = new[]
            {
                "yyyy-MM-dd",
                "MM/dd/yyyy",
                "MM-dd-yyyy",
                "yyyy/MM/dd"
            };
        }

        public string ToDate(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }

            // Only the four listed patterns are accepted, under the invariant culture. Any other
            // text, such as a date with a time part, comes back unchanged.
            if (!DateTime.TryParseExact(value, _DateFormats, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out DateTime dateTime))
            {
                return value;
            }

            return dateTime.ToString("MM/dd/yyyy");
        }

        public string ToMemberNumber(string value)
        {
            return value?.Replace("-", string.Empty) ?? string.Empty;
        }

        public string ToPhoneNumber(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            value = Regex.Replace(value, @"\D", string.Empty);
            // TrimStart drops every leading 1, not just one country code. For 1 (234) 567-8900 the
            // digits 12345678900 become 2345678900, which has ten digits and is formatted
            // 234-567-8900. With twelve digits the last two follow a space, other lengths return
            // bare digits, and digit strings beyond the Int64 range make Convert.ToInt64 throw.
            value = value.TrimStart('1');

            if (value.Length == 7) return Convert.ToInt64(value).ToString("###-####");
            if (value.Length == 10) return Convert.ToInt64(value).ToString("###-###-####");
            if (value.Length > 10) return Convert.ToInt64(value).ToString("###-###-#### " + new string('#', value.Length - 10));

            return value;
        }
    }
}
