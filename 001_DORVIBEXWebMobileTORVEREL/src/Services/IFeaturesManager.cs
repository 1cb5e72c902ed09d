/*
 * Reads feature flags and feature values, with each read offered in both async and sync form. If
 * no token is passed, the async forms default to CancellationToken.None, which is never cancelled.
 */
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Core;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IFeaturesManager
    {
        Task<bool> IsEnabledAsync(string featureKey, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<T> GetFeatureValueAsync<T>(string featureKey, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<Features> GetFeaturesAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        bool IsEnabled(string featureKey);
        T GetFeatureValue<T>(string featureKey);
        Features GetFeatures();
    }
}
