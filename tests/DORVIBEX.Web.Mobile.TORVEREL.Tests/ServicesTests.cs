using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    /// <summary>
    /// The app's services against the server stand-in: through the app where a screen shows it, else built here
    /// with the settings the app would read.
    /// </summary>
    public class ServicesTests
    {
        [Fact]
        public void TheSignedInMemberSeesTheirPlanAndASavedAddressIsReadBack()
        {
            using (var standIns = new StandIns())
            {
                var screens = standIns.Start("tap 1", "tap 1", "tap 1", "alex", "tap 2", "tap 2", "tap 3", "type 3 Reno", "tap 9", "tap 3");

                Assert.Contains("Subscriber: Alex Alvarez", screens);
                Assert.Contains("Alex: $420.00 of $1,500.00 Spent", screens);
                Assert.Contains("Dependent: Maria Alvarez", screens);
                var readBack = screens.Substring(screens.LastIndexOf("> tap 3"));
                Assert.Contains("=== Edit Address (MemberAddressPage) ===", readBack);
                Assert.Contains("City: \"Reno\"", readBack);
            }
        }

        /// <summary>
        /// A stored token whose access token the server refuses: the save is answered 401, the token refreshed
        /// and the save sent again with its body.
        /// </summary>
        [Fact]
        public async Task ARefusedTokenIsRefreshedAndTheRequestSentAgain()
        {
            using (var standIns = new StandIns())
            {
                DeviceStandIn.AppDataDirectory = standIns.DataFolder;
                await SecureStorage.SetAsync("UserToken", JsonConvert.SerializeObject(new UserToken { AccessToken = "expired", RefreshToken = await SignInAsync(standIns.ServerUrl, "alex") }));
                var settings = new Settings { ["ApiBaseUrl"] = standIns.ServerUrl + "/", ["IdentityServerUrl"] = standIns.ServerUrl + "/identity" };
                var facets = new FacetsDataService(new ExtendedHttpClient(new UserService(settings), settings), new AppStateService(), settings);

                await facets.SaveUserProfileSettings(new UserProfileSettings { Phone = "702-555-0199" });

                Assert.Equal("7025550199", (await facets.GetUserProfileSettings()).Phone);
            }
        }

        /// <summary>
        /// The flags are fetched once and then served from the session, even with the server gone, until sign-out clears it.
        /// </summary>
        [Fact]
        public async Task FeatureFlagsAreFetchedOncePerSession()
        {
            var standIns = new StandIns("--epmp", "true");
            var session = new InMemorySessionManager();
            var features = new FeaturesManager(new FeaturesService(new Settings { ["FeaturesUrl"] = standIns.ServerUrl + "/features/feature-flags" }), session);

            Assert.True(features.IsEnabled("epmp"));
            standIns.Dispose();
            Assert.Equal("Enabled", features.GetFeatures().MobileChat);
            await session.ClearAsync();
            await Assert.ThrowsAsync<HttpRequestException>(() => features.GetFeaturesAsync());
        }

        /// <summary>The sign-in form posted as the browser would; returns the refresh token of the code exchange.</summary>
        private static async Task<string> SignInAsync(string server, string userName)
        {
            using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var authorize = await http.PostAsync(server + "/identity/connect/authorize", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["response_type"] = "code", ["client_id"] = "torverel-mobile", ["redirect_uri"] = "torverel://callback", ["username"] = userName
                }));
                var code = authorize.Headers.Location.OriginalString.Split("code=")[1];
                var token = await http.PostAsync(server + "/identity/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "authorization_code", ["code"] = Uri.UnescapeDataString(code)
                }));
                return (string)JObject.Parse(await token.Content.ReadAsStringAsync())["refresh_token"];
            }
        }

        /// <summary>The app's settings, as a dictionary.</summary>
        private sealed class Settings : Dictionary<string, object>, IAppSettingsService
        {
            public Task<T> GetSettingAsync<T>(string key, T defaultValue = default) => Task.FromResult(TryGetValue(key, out var value) ? (T)value : defaultValue);

            public Task SaveSettingAsync<T>(string key, T value)
            {
                this[key] = value;
                return Task.CompletedTask;
            }
        }
    }
}
