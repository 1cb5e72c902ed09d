/*
 * Lists the input masks. Undefined is 0, so an unset mask is Undefined.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public enum MaskType
    {
        Undefined,
        MemberNumber,
        UpperCase,
        NoSpecialChars,
        NumbersOnly,
        LettersOnly,
        Custom
    }
}
