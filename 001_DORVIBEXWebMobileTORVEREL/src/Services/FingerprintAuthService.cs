using System.Threading.Tasks;

using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    /// <summary>
    /// The device's fingerprint sensor through Plugin.Fingerprint.
    /// </summary>
    public class FingerprintAuthService : IFingerprintAuthService
    {
        /// <summary>
        /// True when the device has a sensor with at least one enrolled finger.
        /// </summary>
        public async Task<bool> HasFingerprintScannerAndEnrolledAsync()
        {
            return await CrossFingerprint.Current.IsAvailableAsync();
        }

        public async Task<BiometricAuthenticationResult> AuthenticateFingerAsync()
        {
            var result = await CrossFingerprint.Current.AuthenticateAsync(
                new AuthenticationRequestConfiguration("Sign In", "Use your fingerprint to sign in"));
            return new BiometricAuthenticationResult { Passed = result.Authenticated, ErrorMessage = result.ErrorMessage };
        }
    }
}
