using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using DORVIBEX.Web.Mobile.TORVEREL.Core;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    /// <summary>
    /// Fetches the feature flags once per session (until the session manager is cleared) and
    /// answers from the cached set; a flag is read by its Features property name, ignoring case.
    /// </summary>
    public class FeaturesManager : IFeaturesManager
    {
        private readonly IFeaturesService _featuresService;
        private readonly IFeaturesSessionManager _sessionManager;

        public FeaturesManager(IFeaturesService featuresService, IFeaturesSessionManager sessionManager)
        {
            _featuresService = featuresService;
            _sessionManager = sessionManager;
        }

        public async Task<Features> GetFeaturesAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            var features = await _sessionManager.GetFeaturesAsync(cancellationToken).ConfigureAwait(false);
            if (features == null)
            {
                features = await _featuresService.GetFeaturesAsync(cancellationToken).ConfigureAwait(false);
                await _sessionManager.SetFeaturesAsync(features, cancellationToken).ConfigureAwait(false);
            }
            return features;
        }

        public async Task<bool> IsEnabledAsync(string featureKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            return IsEnabled(await GetFeaturesAsync(cancellationToken).ConfigureAwait(false), featureKey);
        }

        public async Task<T> GetFeatureValueAsync<T>(string featureKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            return GetValue<T>(await GetFeaturesAsync(cancellationToken).ConfigureAwait(false), featureKey);
        }

        /// <summary>
        /// Called from page constructors on the UI thread, before anything else has loaded the
        /// flags: when the session has none, they are fetched here and the caller waits. That is
        /// safe because nothing on that path resumes on the UI thread (ConfigureAwait(false)).
        /// </summary>
        public Features GetFeatures()
        {
            return _sessionManager.GetFeatures() ?? GetFeaturesAsync().GetAwaiter().GetResult();
        }

        public bool IsEnabled(string featureKey) => IsEnabled(GetFeatures(), featureKey);

        public T GetFeatureValue<T>(string featureKey) => GetValue<T>(GetFeatures(), featureKey);

        /// <summary>
        /// A bool flag as it is; a text flag is enabled when it says "Enabled".
        /// </summary>
        private static bool IsEnabled(Features features, string featureKey)
        {
            var value = GetValue<object>(features, featureKey);
            return value is bool enabled ? enabled : string.Equals(value as string, "Enabled", StringComparison.OrdinalIgnoreCase);
        }

        private static T GetValue<T>(Features features, string featureKey)
        {
            var property = typeof(Features).GetProperty(featureKey, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            return property == null ? default(T) : (T)property.GetValue(features);
        }
    }
}
