// Stand-in for Xamarin.Essentials' exceptions and ExperimentalFeatures.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device has no such feature.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The feature is turned off on the device (e.g. location off).
    /// </summary>
    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The user did not grant the permission the call needs.
    /// </summary>
    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Opt-in switches of the real library; every feature of this stand-in is always on.
    /// </summary>
    public static class ExperimentalFeatures
    {
        public static void Enable(params string[] featureNames)
        {
        }
    }
}
