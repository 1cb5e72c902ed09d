using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;

using Microsoft.AppCenter.Crashes;

using Newtonsoft.Json;

using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    /// <summary>
    /// Signs the user in through OpenID Connect (code flow with PKCE, IdentityModel.OidcClient),
    /// refreshes the tokens and keeps the resulting UserToken in memory and, as JSON, in
    /// SecureStorage under "UserToken". The authority comes from the "IdentityServerUrl" setting.
    /// A failed or cancelled sign-in yields null.
    /// </summary>
    public class UserService : IUserService
    {
        private const string UserTokenKey = "UserToken";

        private readonly IAppSettingsService _appSettingsService;
        private UserToken _userToken;
        private Task<UserToken> _refreshTask;
        private TaskCompletionSource<UserToken> _activityLogin;
        private Dictionary<string, string> _activityLoginParameters;

        public UserService(IAppSettingsService appSettingsService)
        {
            _appSettingsService = appSettingsService;
        }

        /// <summary>
        /// promptForLogin asks the server for the sign-in page even with a live session
        /// (prompt=login); an impersonated id goes as impersonated_user_id.
        /// </summary>
        public Task<UserToken> LoginAsync(bool promptForLogin = true, string impersonatedSynevanUserId = "")
        {
            var parameters = new Dictionary<string, string>();
            if (promptForLogin)
                parameters["prompt"] = "login";
            if (!string.IsNullOrEmpty(impersonatedSynevanUserId))
                parameters["impersonated_user_id"] = impersonatedSynevanUserId;
            return SignInAsync(parameters);
        }

        /// <summary>
        /// A sign-in that creates an account for the given member number (register_username).
        /// </summary>
        public Task<UserToken> RegisterAsync(string registerUsername)
        {
            return SignInAsync(new Dictionary<string, string> { ["register_username"] = registerUsername });
        }

        /// <summary>
        /// Runs the sign-in started by LoginAsync/RegisterAsync on Android from OauthLoginActivity,
        /// with the head's Custom Tabs browser, and completes the task they wait on.
        /// </summary>
        public async Task LoginFromActivityAsync(bool promptForLogin = true)
        {
            var parameters = _activityLoginParameters ?? new Dictionary<string, string>();
            if (_activityLoginParameters == null && promptForLogin)
                parameters["prompt"] = "login";
            _activityLoginParameters = null;

            var token = await RunLoginAsync(DependencyService.Get<IBrowserExtra>(), parameters);
            _activityLogin?.TrySetResult(token);
        }

        public async Task LogoutAsync()
        {
            _userToken = null;
            SecureStorage.Remove(UserTokenKey);
        }

        /// <summary>
        /// Concurrent callers share one refresh, so a rotated refresh token is used once. Claims
        /// are kept and updated from userinfo (e.g. a member number linked since the sign-in). A
        /// refresh the server refuses clears the stored token and yields null.
        /// </summary>
        public Task<UserToken> RefreshUserTokenAsync()
        {
            if (_refreshTask == null || _refreshTask.IsCompleted)
                _refreshTask = RefreshAsync();
            return _refreshTask;
        }

        /// <summary>
        /// The cached token, else the stored one; null when nobody has signed in.
        /// </summary>
        public async Task<UserToken> GetUserTokenAsync()
        {
            if (_userToken == null)
            {
                var json = await SecureStorage.GetAsync(UserTokenKey);
                if (!string.IsNullOrWhiteSpace(json))
                    _userToken = JsonConvert.DeserializeObject<UserToken>(json);
            }
            return _userToken;
        }

        /// <summary>
        /// On Android the head runs the browser from OauthLoginActivity, which calls
        /// LoginFromActivityAsync; elsewhere the platform's IBrowser is used directly.
        /// </summary>
        private async Task<UserToken> SignInAsync(Dictionary<string, string> parameters)
        {
            if (Device.RuntimePlatform != Device.Android)
                return await RunLoginAsync(DependencyService.Get<IBrowser>(), parameters);

            _activityLogin?.TrySetResult(null);
            _activityLogin = new TaskCompletionSource<UserToken>();
            _activityLoginParameters = parameters;
            DependencyService.Get<IAndroidOauthLoginService>().LogIn();
            return await _activityLogin.Task;
        }

        private async Task<UserToken> RunLoginAsync(IBrowser browser, IDictionary<string, string> parameters)
        {
            try
            {
                var client = await CreateClientAsync(browser);
                var result = await client.LoginAsync(new LoginRequest { FrontChannelExtraParameters = parameters });
                if (result.IsError)
                {
                    Debug.WriteLine("Sign-in failed: " + result.Error);
                    return null;
                }

                var token = new UserToken
                {
                    AccessToken = result.AccessToken,
                    RefreshToken = result.RefreshToken,
                    IdentityToken = result.IdentityToken,
                    AccessTokenExpiration = result.AccessTokenExpiration
                };
                ApplyClaims(token, result.User.Claims);
                await SaveTokenAsync(token);
                return token;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        private async Task<UserToken> RefreshAsync()
        {
            var token = await GetUserTokenAsync();
            if (string.IsNullOrWhiteSpace(token?.RefreshToken))
                return null;

            try
            {
                var client = await CreateClientAsync(null);
                var result = await client.RefreshTokenAsync(token.RefreshToken);
                if (result.IsError)
                {
                    Debug.WriteLine("Token refresh failed: " + result.Error);
                    await LogoutAsync();
                    return null;
                }

                token.AccessToken = result.AccessToken;
                token.RefreshToken = result.RefreshToken ?? token.RefreshToken;
                token.IdentityToken = result.IdentityToken ?? token.IdentityToken;
                token.AccessTokenExpiration = result.AccessTokenExpiration;
                var userInfo = await client.GetUserInfoAsync(result.AccessToken);
                if (!userInfo.IsError)
                    ApplyClaims(token, userInfo.Claims);
                await SaveTokenAsync(token);
                return token;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        private async Task<OidcClient> CreateClientAsync(IBrowser browser)
        {
            var authority = await _appSettingsService.GetSettingAsync("IdentityServerUrl", AppConstants.Identity.Authority);
            return new OidcClient(new OidcClientOptions
            {
                Authority = authority,
                ClientId = AppConstants.Identity.ClientId,
                RedirectUri = AppConstants.Identity.RedirectUri,
                Scope = AppConstants.Identity.Scope,
                Browser = browser
            });
        }

        private async Task SaveTokenAsync(UserToken token)
        {
            _userToken = token;
            await SecureStorage.SetAsync(UserTokenKey, JsonConvert.SerializeObject(token));
        }

        /// <summary>
        /// Sets each member whose claim is present and keeps the others, so a refresh keeps what
        /// the sign-in brought.
        /// </summary>
        private static void ApplyClaims(UserToken token, IEnumerable<System.Security.Claims.Claim> claims)
        {
            string Claim(string type) => claims.FirstOrDefault(c => c.Type == type)?.Value;

            token.ExternalProviderUserId = Claim(ClaimTypes.ExternalProviderUserId) ?? Claim("sub") ?? token.ExternalProviderUserId;
            token.PreferredUsername = Claim("preferred_username") ?? token.PreferredUsername;
            token.Username = Claim(ClaimTypes.AysUsername) ?? Claim("preferred_username") ?? token.Username;
            token.Email = Claim("email") ?? token.Email;
            token.PhoneNumber = Claim("phone_number") ?? token.PhoneNumber;
            var isDemo = Claim(ClaimTypes.IsDemo);
            if (isDemo != null)
                token.IsDemoAccount = string.Equals(isDemo, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
