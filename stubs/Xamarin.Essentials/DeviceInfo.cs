// Stand-in for Xamarin.Essentials AppInfo, DeviceInfo, DeviceDisplay and Connectivity: they describe
// the app installed on an Android phone that is online.
namespace Xamarin.Essentials
{
    /// <summary>
    /// The installed app as the phone knows it.
    /// </summary>
    public static class AppInfo
    {
        public static string Name => "TORVEREL";

        public static string PackageName => "dorvibex.web.mobile.torverel";

        public static string VersionString => "1.0.0";

        public static string BuildString => "1";

        /// <summary>
        /// Opens the phone's settings page of this app.
        /// </summary>
        public static void ShowSettingsUI() => Phone.Show("settings", $"app info of {PackageName}");
    }

    /// <summary>
    /// The phone: an Android device run by the stand-in host.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// Each value here is fixed, whereas Xamarin.Essentials reads the platform, model and OS
        /// version from the device the app runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        /// <summary>
        /// Always Virtual here; Xamarin.Essentials reports Physical on a real device.
        /// </summary>
        public static DeviceType DeviceType => DeviceType.Virtual;

        public static string Manufacturer => "Stand-in";

        public static string Model => "Android phone stand-in";

        public static string Name => "Phone";

        public static string VersionString => "11";
    }

    public struct DevicePlatform
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left._name == right._name;

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => left._name != right._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && other == this;

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name ?? string.Empty;
    }

    public struct DeviceIdiom
    {
        private readonly string _name;

        private DeviceIdiom(string name)
        {
            _name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public override string ToString() => _name ?? string.Empty;
    }

    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// A common phone screen, in pixels.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340, 2.75);
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public static class Connectivity
    {
        /// <summary>
        /// Always Internet in this stub, whereas Xamarin.Essentials reports the current network
        /// access, which can be None while offline.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Internet
    }
}
