/*
 * Checks synchronously for an enrolled face scanner, and runs face authentication asynchronously.
 */
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IFaceScanAuthService
    {
        bool HasFaceScannerAndEnrolled();

        Task<BiometricAuthenticationResult> AuthenticateFaceAsync();
    }
}
