namespace DORVIBEX.Web.Mobile.TORVEREL.Core
{
    /// <summary>
    /// Claim types.
    /// </summary>
    public static class ClaimTypes
    {
        /// <summary>
        /// Member number: MEMBER_NUMBER.
        /// </summary>
        public const string MemberNumber = "MEMBER_NUMBER";
        /// <summary>
        /// AYS username: AYS_USERNAME.
        /// </summary>
        public const string AysUsername = "AYS_USERNAME";
        /// <summary>
        /// Country: country.
        /// </summary>
        public const string Country = "country";
        /// <summary>
        /// External provider user ID: external_provider_user_id.
        /// </summary>
        public const string ExternalProviderUserId = "external_provider_user_id";
        /// <summary>
        /// Locality: locality.
        /// </summary>
        public const string Locality = "locality";
        /// <summary>
        /// Postal code: postal_code.
        /// </summary>
        public const string PostalCode = "postal_code";
        /// <summary>
        /// Region: region.
        /// </summary>
        public const string Region = "region";
        /// <summary>
        /// Street address: street_address.
        /// </summary>
        public const string StreetAddress = "street_address";

        /// <summary>
        /// Is demo: IS_DEMO.  [DEMO]
        /// </summary>
        public const string IsDemo = "IS_DEMO";
    }
}
