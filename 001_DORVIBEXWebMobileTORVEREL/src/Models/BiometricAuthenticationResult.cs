/*
 * Carries whether a biometric authentication passed, plus an error message string.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class BiometricAuthenticationResult
    {
        public bool Passed { get; set; }
        public string ErrorMessage { get; set; }
    }
}
