/*
 * Holds single feature values in a ConcurrentDictionary and the whole Features set in a field, in
 * memory for as long as this instance lives. The async members call the sync ones and return
 * completed tasks without reading the token, so awaiting them finishes at once.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using DORVIBEX.Web.Mobile.TORVEREL.Core;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    /// <summary>
    /// Keeps the session's feature flags and single feature values in memory until Clear.
    /// </summary>
    public class InMemorySessionManager : IFeaturesSessionManager
    {
        /// <summary>
        /// Keys compare case-sensitively, unlike the case-insensitive lookup in
        /// FeaturesService.GetFeatureAsync.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> _values = new ConcurrentDictionary<string, object>();
        private Features _features;

        public Task<T> GetAsync<T>(string featureKey, CancellationToken cancellationToken = default(CancellationToken)) => Task.FromResult(Get<T>(featureKey));

        public Task<Features> GetFeaturesAsync(CancellationToken cancellationToken = default(CancellationToken)) => Task.FromResult(GetFeatures());

        public Task SetAsync<T>(string featureKey, T value, CancellationToken cancellationToken = default(CancellationToken))
        {
            Set(featureKey, value);
            return Task.CompletedTask;
        }

        public Task SetFeaturesAsync(Features features, CancellationToken cancellationToken = default(CancellationToken))
        {
            SetFeatures(features);
            return Task.CompletedTask;
        }

        public Task ClearAsync()
        {
            Clear();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Default when no value is stored under the key.
        /// </summary>
        public T Get<T>(string featureKey) => _values.TryGetValue(featureKey, out var value) && value is T typed ? typed : default(T);

        /// <summary>
        /// Null until features are set.
        /// </summary>
        public Features GetFeatures() => _features;

        /// <summary>
        /// Adds or overwrites the value. A value of another type reads back as default from Get,
        /// e.g. Set("x", 5) then Get&lt;long&gt;("x") gives 0, because a boxed int is not a long.
        /// </summary>
        public void Set<T>(string featureKey, T value) => _values[featureKey] = value;

        public void SetFeatures(Features features) => _features = features;

        public void Clear()
        {
            _values.Clear();
            // After Clear, GetFeatures returns null, as it did before the first SetFeatures.
            _features = null;
        }
    }
}
