// Stand-in for Plugin.Fingerprint (the device's fingerprint sensor): enrolled unless
// DeviceStandIn.FingerprintEnrolled is false; each prompt is answered by the user at the host through
// DeviceStandIn.FingerprintPrompt (a matching finger or not).
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new FingerprintImplementation();
    }

    internal class FingerprintImplementation : IFingerprint
    {
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) =>
            Task.FromResult(DeviceStandIn.FingerprintEnrolled);

        /// <summary>
        /// This stub takes no CancellationToken, unlike Plugin.Fingerprint's AuthenticateAsync, and
        /// with no host prompt set it returns Failed where the plugin would show the system dialog.
        /// </summary>
        public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config)
        {
            if (!DeviceStandIn.FingerprintEnrolled)
            {
                return Result(FingerprintAuthenticationResultStatus.NotAvailable, "No fingerprint is enrolled on this device.");
            }
            var prompt = DeviceStandIn.FingerprintPrompt;
            bool matched = prompt != null && await prompt(string.IsNullOrEmpty(config.Reason) ? config.Title : $"{config.Title}: {config.Reason}");
            return matched
                ? Result(FingerprintAuthenticationResultStatus.Succeeded, null)
                : Result(FingerprintAuthenticationResultStatus.Failed, "Fingerprint not recognized.");
        }

        private static FingerprintAuthenticationResult Result(FingerprintAuthenticationResultStatus status, string error) =>
            new FingerprintAuthenticationResult { Status = status, ErrorMessage = error };
    }
}

namespace Plugin.Fingerprint.Abstractions
{
    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration config);
    }

    /// <summary>
    /// What the prompt shows.
    /// </summary>
    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }

        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;

        public FingerprintAuthenticationResultStatus Status { get; set; }

        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Numbered from 1, so a result nobody filled in does not read as Succeeded.
    /// </summary>
    public enum FingerprintAuthenticationResultStatus
    {
        /// <summary>
        /// This stub has only four statuses, while Plugin.Fingerprint's enum also holds others such
        /// as Unknown, FallbackRequested and TooManyAttempts.
        /// </summary>
        Succeeded = 1,
        Failed,
        Canceled,
        NotAvailable
    }
}
