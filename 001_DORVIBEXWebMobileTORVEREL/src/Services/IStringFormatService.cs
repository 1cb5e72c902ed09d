/*
 * Converts raw strings to phone number, date and member number display forms.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IStringFormatService
    {
        string ToPhoneNumber(string value);

        string ToDate(string value);

        string ToMemberNumber(string value);
    }
}
