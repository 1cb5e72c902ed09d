/*
 * Fetches all features, or one typed feature value by key, asynchronously. The cancellation token
 * is optional and defaults to CancellationToken.None.
 */
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Core;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IFeaturesService
    {
        Task<Features> GetFeaturesAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<TValue> GetFeatureAsync<TValue>(string featureKey, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }
}
