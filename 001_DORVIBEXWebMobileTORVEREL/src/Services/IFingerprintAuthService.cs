/*
 * Checks for an enrolled fingerprint scanner and runs fingerprint authentication. Both calls are
 * asynchronous.
 */
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IFingerprintAuthService
    {
        Task<bool> HasFingerprintScannerAndEnrolledAsync();

        Task<BiometricAuthenticationResult> AuthenticateFingerAsync();
    }
}
