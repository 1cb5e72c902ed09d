/*
 * Tells callers that Android has no face scanner. HasFaceScannerAndEnrolled always returns false,
 * and AuthenticateFaceAsync always throws NotImplementedException, so callers should check the
 * former first.
 */
using System;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Services
{
    public class FaceScanAuthService : IFaceScanAuthService
    {
        public Task<BiometricAuthenticationResult> AuthenticateFaceAsync()
        {
            throw new NotImplementedException("Face Recognition not supported in Android.");
        }

        public bool HasFaceScannerAndEnrolled()
        {
            return false;
        }
    }
}
