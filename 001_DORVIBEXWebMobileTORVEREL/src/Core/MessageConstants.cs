/*
 * Holds the text the app shows to users: titles, messages and button labels for offline, error,
 * login, account creation, sign-out, ID card and secure chat prompts. Every member is a public
 * const string, so each value is compiled into the calling assembly. A changed value only reaches
 * a caller after that caller is rebuilt.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Core
{
    public static class MessageConstants
    {
        public const string CONNECTION_OFFLINE_TITLE = "Offline";
        public const string CONNECTION_OFFLINE_MESSAGE = "Please check your internet connection and try again.";

        public const string ALERT_OK = "OK";
        public const string ALERT_TRY_AGAIN = "Try Again";
        public const string ALERT_CREATE_NEW_ACCOUNT = "Create New Account";
        public const string ALERT_GO_TO_LOGIN = "Go to Login";

        public const string ERROR_TITLE = "Error";
        public const string CLINIC_NOW_MESSAGE = "";
        public const string WARNING = "Warning";
        public const string ACCESS_DENIED = "Access Denied";

        public const string EXCEPTION_FRIENDLY_ERROR_MESSAGE = "We encountered an unexpected error. Please try again later.";
        public const string NO_ACCESS_TO_DATA_MESSAGE = "Once a dependent turns 13, their data will not be accessible from your account.";
        public const string CANCEL = "Cancel";
        public const string YES = "Yes";
        public const string DELETE_ID_CARD_WARNING = "Are you sure you want to delete this insurance ID card from your device?";

        /// <summary>
        /// The quoted button names in this sentence must match the CANCEL and SIGN_OUT labels. If
        /// either label is renamed without editing this text, the prompt will name a button that
        /// does not exist.
        /// </summary>
        public const string LOG_OUT_WARNING = "You are about to be signed out. Tap \"Cancel\" to continue your session or tap \"Sign Out\" to end your session now.";
        public const string SIGN_OUT = "Sign Out";

        public const string FrienldyErroMessage = "We're having technical difficulties. Please try again later.";
        public const string AppName = "MyPELTENIX";

        /// <summary>
        /// Each \r\n\r\n pair puts a blank line between paragraphs. The other multi-paragraph
        /// messages use the same CRLF pairs.
        /// </summary>
        public const string UNABLE_TO_LOGIN = "We are unable to log you in at this time. Please try again later.\r\n\r\nIf the issue persists, please call the number on the back of your ID card for assistance.";
        public const string ACCOUNT_FIELDS_INVALID = "One or more fields does not match our records. Please correct the information and try again.";
        /// <summary>
        /// {0} is a composite-format placeholder meant for string.Format. With member ID 12345 the
        /// first sentence reads "There is already an account for Member ID 12345." If the string is
        /// used unformatted, the braces appear literally.
        /// </summary>
        public const string ACCOUNT_ALREADY_ASSOCIATED = "There is already an account for Member ID {0}. Only one account can be created for each Member ID.\r\n\r\nIf you have questions regarding this issue, please call the number on the back of your ID card for assistance.";
        /// <summary>
        /// Ends with two line breaks and no field names, so the missing field names are meant to be
        /// appended after it.
        /// </summary>
        public const string MISSING_DATA = "Missing one or more of the following required fields:\r\n\r\n";
        public const string END_SECURE_CHAT = "Are you sure you want to end your chat session?";
        public const string ACCOUNT_EXISTS = "It looks like you've already created an account. Would you like to log in with your existing account or would you like to create a new one?";
        public const string LOG_IN_WITH_EXISTING_ACCOUNT = "Use Existing Account";
        public const string SECURE_CHAT_HIGH_VOLUME = "We’re experiencing a high volume of chat requests.\r\n\r\nPlease try again later or call Member Services at the number on your health plan ID card.";
    }
}
