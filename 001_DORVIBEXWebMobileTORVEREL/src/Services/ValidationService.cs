using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    /// <summary>
    /// Field rules shared by the forms and ValidationEntry; each matches the mask its entries use.
    /// Null or blank input fails every rule except HasSpecialCharacter (false) and IsMaxLength.
    /// </summary>
    public static class ValidationService
    {
        /// <summary>
        /// 9 letters or digits, an optional hyphen, then the 2-character suffix:
        /// "100000001-01" (member number mask) and "10000000101" both pass.
        /// </summary>
        static readonly Regex MemberNumberRegex = new Regex("^[A-Za-z0-9]{9}-?[A-Za-z0-9]{2}$");
        static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        /// <summary>
        /// XXX-XXX-XXXX as the phone mask types it; 10 bare digits (as the server sends) also pass.
        /// </summary>
        static readonly Regex PhoneRegex = new Regex(@"^\d{3}-?\d{3}-?\d{4}$");
        static readonly Regex ZipCodeRegex = new Regex(@"^\d{5}$");

        public static bool IsNotEmpty(string value) => !string.IsNullOrWhiteSpace(value);

        public static bool IsValidMemberNumber(string value) => value != null && MemberNumberRegex.IsMatch(value.Trim());

        /// <summary>
        /// A real calendar date typed as MM/dd/yyyy (the XX/XX/XXXX mask), e.g. "02/30/2000" fails.
        /// </summary>
        public static bool IsDate(string value) =>
            value != null && DateTime.TryParseExact(value.Trim(), "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

        public static bool IsValidEmail(string value) => value != null && EmailRegex.IsMatch(value.Trim());

        public static bool IsValidPhone(string value) => value != null && PhoneRegex.IsMatch(value.Trim());

        public static bool IsValidZipCode(string value) => value != null && ZipCodeRegex.IsMatch(value.Trim());

        /// <summary>
        /// True when any character is neither a letter nor a digit.
        /// </summary>
        public static bool HasSpecialCharacter(string value) => value != null && value.Any(c => !char.IsLetterOrDigit(c));

        public static bool IsMinLength(string value, int length) => (value?.Length ?? 0) >= length;

        public static bool IsMaxLength(string value, int length) => (value?.Length ?? 0) <= length;
    }
}
