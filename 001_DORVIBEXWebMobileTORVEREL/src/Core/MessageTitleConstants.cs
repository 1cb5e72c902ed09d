/*
 * Holds title text shared by alerts that ask for more information.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Core
{
    public static class MessageTitleConstants
    {
        public const string INFORMATION_NEEDED = "Information Needed";
    }
}
