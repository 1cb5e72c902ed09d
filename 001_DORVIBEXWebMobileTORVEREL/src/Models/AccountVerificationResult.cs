namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    /// <summary>
    /// Answer to a member account creation; the server sends "code" as an int.
    /// </summary>
    public class AccountVerificationResult
    {
        public int Code { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// The member number the account was created for; used for the link that follows.
        /// </summary>
        public string UserId { get; set; }
        public int RetryAttempt { get; set; }

        /// <summary>
        /// Codes the enum does not define pass through as unnamed values.
        /// </summary>
        public AccountVerificationResultCode CodeAsEnum => (AccountVerificationResultCode)Code;
    }
}
