/*
 * Lists the next steps after member verification, with explicit values 0–4. An unset value is
 * NoActionAvailable.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public enum MemberVerificationEnum
    {
        NoActionAvailable = 0,
        Login = 1,
        CreateAccount = 2,
        LinkAccount = 3,
        MultipleAccounts = 4,
    }
}
