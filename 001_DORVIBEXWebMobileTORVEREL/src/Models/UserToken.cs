using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    /// <summary>
    /// The signed-in user's tokens and the claims the app reads from them. UserService stores it
    /// as JSON in SecureStorage under "UserToken".
    /// </summary>
    public class UserToken
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public string IdentityToken { get; set; }

        public DateTimeOffset AccessTokenExpiration { get; set; }

        /// <summary>
        /// The member-portal user name (claim AYS_USERNAME, else preferred_username); sent as the
        /// SSO user_id.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// The sign-in account's user name (claim preferred_username).
        /// </summary>
        public string PreferredUsername { get; set; }

        /// <summary>
        /// The sign-in account's id (claim external_provider_user_id, else sub); the member profile
        /// must carry the same id.
        /// </summary>
        public string ExternalProviderUserId { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }

        /// <summary>
        /// Claim IS_DEMO is "true".
        /// </summary>
        public bool IsDemoAccount { get; set; }
    }
}
