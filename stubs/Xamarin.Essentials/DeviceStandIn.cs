// Stand-in for Xamarin.Essentials (the phone's device services). This class is not part of the real
// library: it is the one place where the host (stubs/AndroidHost) or a test configures the stand-in device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// What the host tells the stand-in phone. Read by this assembly and by the other device stand-ins
    /// (Plugin.Permissions, Plugin.Fingerprint, the Xamarin.Forms.Maps Geocoder).
    /// </summary>
    public static class DeviceStandIn
    {
        /// <summary>
        /// The install's data folder; the SecureStorage file lives here.
        /// </summary>
        public static string AppDataDirectory { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppInfo.PackageName);

        /// <summary>
        /// The folder holding the head's <c>Assets/</c> folder.
        /// </summary>
        public static string AppPackageDirectory { get; set; } = AppContext.BaseDirectory;

        /// <summary>
        /// The device's location; null means location is turned off.
        /// </summary>
        public static Location Location { get; set; }

        /// <summary>
        /// Places the geocoder knows: address text (with its zip code) and position. The first one is
        /// the address of <see cref="Location"/>.
        /// </summary>
        public static List<(string Address, Location Position)> Places { get; set; } = new List<(string Address, Location Position)>();

        /// <summary>
        /// True: the user denies every permission prompt.
        /// </summary>
        public static bool DenyPermissions { get; set; }

        /// <summary>
        /// Whether the fingerprint sensor has an enrolled finger.
        /// </summary>
        public static bool FingerprintEnrolled { get; set; } = true;

        /// <summary>
        /// Shows the fingerprint prompt text and answers true when the user touches with a matching finger.
        /// With no handler the prompt fails.
        /// </summary>
        public static Func<string, Task<bool>> FingerprintPrompt { get; set; }

        /// <summary>
        /// Receives one line for everything the phone opens or shows outside the app.
        /// </summary>
        public static Action<string> Output { get; set; } = Console.WriteLine;
    }
}
