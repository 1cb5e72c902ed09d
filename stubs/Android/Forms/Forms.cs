// Stand-in for Xamarin.Forms.Platform.Android's Forms class and ExportRendererAttribute (the Android platform
// assembly of Xamarin.Forms, not served for net10.0): Forms.Init sets up a headless Forms platform on the
// phone's UI loop (services, device info, Application.Properties storage, renderer registration).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AContext = Android.Content.Context;

[assembly: ExportRenderer(typeof(WebView), typeof(WebViewRenderer))]

namespace Xamarin.Forms
{
    /// <summary>Starts Xamarin.Forms on Android.</summary>
    public static class Forms
    {
        /// <summary>The activity Forms was initialised with.</summary>
        public static AContext Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(AContext activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
            {
                return;
            }
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(new AndroidTicker());
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesDeserializer>();
            Phone.LoadAppAssemblies();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }

    /// <summary>Registers a renderer for a Forms element type.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    /// <summary>The platform services Forms asks for: the UI loop, timers, sizes, hashes, web streams.</summary>
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient _http = new HttpClient();

        public bool IsInvokeRequired => !Phone.Loop.IsUiThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub. Xamarin.Forms on Android reads the night-mode bits of the
        /// current configuration, so a dark theme is never reported here.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Phone.Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        /// <summary>Android's text sizes in sp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await _http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false) : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage(Path.Combine(Phone.DataDirectory, "files"));

        /// <summary>
        /// This stub only writes the address through Phone.Output. Xamarin.Forms on Android starts
        /// an ACTION_VIEW activity for the address instead.
        /// </summary>
        public void OpenUriAction(Uri uri) => Phone.Output("Opened outside the app: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => Phone.Loop.StartTimer(interval, callback);

        public void QuitApplication() => Android.OS.Process.KillProcess(Android.OS.Process.MyPid());

        /// <summary>No native views are measured here.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>A phone's screen: 1080x2160 pixels at density 3.</summary>
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// These sizes are fixed here, whereas Xamarin.Forms reads them from the display metrics.
        /// ScaledScreenSize is PixelScreenSize divided by ScalingFactor, for example 1080 / 3 = 360
        /// and 2160 / 3 = 720.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2160);

        public override Size ScaledScreenSize => new Size(360, 720);

        public override double ScalingFactor => 3;
    }

    /// <summary>Nothing is drawn here, so animations are off: Forms completes them at once.</summary>
    internal sealed class AndroidTicker : Ticker
    {
        /// <summary>
        /// SystemEnabled is always false here, and the timer hooks below have empty bodies.
        /// Xamarin.Forms' Android ticker instead drives frames with a ValueAnimator.
        /// </summary>
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    /// <summary>The system's resources (Android's text styles are not used by the app).</summary>
    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary here. Xamarin.Forms fills it with the Android text styles behind
        /// Device.Styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties kept as JSON primitives in DataDirectory/properties.json.</summary>
    internal sealed class PropertiesDeserializer : IDeserializer
    {
        private static string FilePath => Path.Combine(Phone.DataDirectory, "properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(FilePath))
            {
                using (var document = JsonDocument.Parse(File.ReadAllText(FilePath)))
                {
                    foreach (var property in document.RootElement.EnumerateObject())
                    {
                        properties[property.Name] = ToValue(property.Value);
                    }
                }
            }
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var json = JsonSerializer.Serialize(properties.ToDictionary(p => p.Key, p => p.Value), new JsonSerializerOptions { WriteIndented = true });
            File.WriteAllText(FilePath, json);
            return Task.CompletedTask;
        }

        private static object ToValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.Null: return null;
                // Value types are not kept here, unlike Xamarin.Forms, which stores properties
                // with DataContractSerializer. A saved int 5 comes back as long 5, 2.5 comes back
                // as double, and arrays or objects come back as their raw JSON text.
                case JsonValueKind.Number: return element.TryGetInt64(out var l) ? (object)l : element.GetDouble();
                default: return element.GetRawText();
            }
        }
    }

    /// <summary>The app's file store (Forms caches downloaded images in it).</summary>
    internal sealed class AppStorage : IIsolatedStorageFile
    {
        private readonly string _root;

        public AppStorage(string root)
        {
            _root = root;
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));

        private string Full(string path) => Path.Combine(_root, path);
    }
}
