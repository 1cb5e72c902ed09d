/*
 * Builds a single sign-on URL from a fixed endpoint by adding the current user's access token and
 * the requested SSO key to its query string.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    using Microsoft.AspNetCore.WebUtilities;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DORVIBEX.Web.Mobile.TORVEREL.Models;

    public class SsoService : ISsoService
    {
        private const string SynevanSsoUrl = "https://sso.example/pingFederate/saml/outbound";

        private readonly IUserService _UserService;
        
        public SsoService(IUserService userService)
        {
            if (userService == null)
            {
                throw new ArgumentNullException(nameof(userService));
            }

            this._UserService = userService;
        }

        public async Task<Uri> GetSsoUrl(string ssoKey, IDictionary<string, string> values = null)
        {
            var token = await _UserService.GetUserTokenAsync();
            // Caller values are copied first, so ssoKey, accessToken and v always replace any
            // caller entries with those names. v is the current UTC tick count, which makes each
            // URL differ. Passing null for values adds no extra parameters.
            var queryValues = new Dictionary<string, string>(values ?? new Dictionary<string, string>())
            {
                ["ssoKey"] = ssoKey,
                ["accessToken"] = token.AccessToken,
                ["v"] = DateTime.UtcNow.Ticks.ToString()
            };

            return new Uri(QueryHelpers.AddQueryString(SynevanSsoUrl, queryValues));
        }
    }
}
