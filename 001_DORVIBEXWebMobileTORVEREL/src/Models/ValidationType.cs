/*
 * Lists the field validation kinds. Undefined is 0, the default value.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public enum ValidationType
    {
        Undefined,
        MemberNumber,
        Date,
        DateRange,
        Email,
        Phone,
        Zipcode
    }
}
