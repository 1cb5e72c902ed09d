/*
 * Gets, sets and clears feature values held for the session, either one key at a time or the whole
 * Features set. Every operation comes in a sync and an async form. The async forms take an
 * optional token that defaults to CancellationToken.None.
 */
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Core;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IFeaturesSessionManager
    {
        Task<T> GetAsync<T>(string featureKey, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<Features> GetFeaturesAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task SetAsync<T>(string featureKey, T value, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task SetFeaturesAsync(Features features, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// Unlike the other async members, ClearAsync takes no cancellation token.
        /// </summary>
        Task ClearAsync();
        T Get<T>(string featureKey);
        Features GetFeatures();
        void Set<T>(string featureKey, T value);
        void SetFeatures(Features features);
        void Clear();
    }
}
