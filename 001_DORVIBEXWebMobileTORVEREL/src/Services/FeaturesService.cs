using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using DORVIBEX.Web.Mobile.TORVEREL.Core;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    /// <summary>
    /// Reads the feature flags anonymously from the absolute address in setting "FeaturesUrl",
    /// e.g. {"epmp":false,"mobileChat":"Enabled"}. Every await uses ConfigureAwait(false), because
    /// FeaturesManager.GetFeatures waits for this on the UI thread.
    /// </summary>
    public class FeaturesService : IFeaturesService
    {
        private static readonly HttpClient HttpClient = new HttpClient();

        private readonly IAppSettingsService _appSettingsService;

        public FeaturesService(IAppSettingsService appSettingsService)
        {
            _appSettingsService = appSettingsService;
        }

        public async Task<Features> GetFeaturesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            return (await GetFlagsAsync(cancellationToken).ConfigureAwait(false)).ToObject<Features>();
        }

        /// <summary>
        /// One flag of the set, by name ignoring case; default when the set has no such flag.
        /// </summary>
        public async Task<TValue> GetFeatureAsync<TValue>(string featureKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            var flags = await GetFlagsAsync(cancellationToken).ConfigureAwait(false);
            var flag = flags.Properties().FirstOrDefault(p => string.Equals(p.Name, featureKey, StringComparison.OrdinalIgnoreCase));
            return flag == null ? default(TValue) : flag.Value.ToObject<TValue>();
        }

        private async Task<JObject> GetFlagsAsync(CancellationToken cancellationToken)
        {
            var url = await _appSettingsService.GetSettingAsync("FeaturesUrl", ApiEndpoints.Features).ConfigureAwait(false);
            using (var response = await HttpClient.GetAsync(url, cancellationToken).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
        }
    }
}
