/*
 * Lists the outcomes of account verification. Error is 0, so an unset value reads as Error.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public enum AccountVerificationResultCode
    {
        Success = 1,
        Error = 0,
        AlreadyExists = 2,
        ValidationErrors = 3
    }
}
