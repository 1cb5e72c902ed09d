// Stand-in for the Android support libraries (Xamarin.Android.Support.v7.AppCompat and .CustomTabs):
// AppCompatActivity, the toolbar view, and Custom Tabs, which open the phone's browser (Phone.BrowserUrl).
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Support.V7.App
{
    /// <summary>An activity with an app bar.</summary>
    public class AppCompatActivity : Activity
    {
    }
}

namespace Android.Support.V7.Widget
{
    /// <summary>The app bar; its Menu mirrors the current page's ToolbarItems (filled by the Forms platform).</summary>
    public class Toolbar : ViewGroup
    {
        internal Menu MenuItems { get; } = new Menu();

        public IMenu Menu => MenuItems;
    }
}

namespace Android.Support.CustomTabs
{
    /// <summary>A connection to the browser's Custom Tabs service.</summary>
    public class CustomTabsSession
    {
    }

    /// <summary>Binds an activity to the browser's Custom Tabs service.</summary>
    public class CustomTabsActivityManager
    {
        public CustomTabsActivityManager(Activity activity)
        {
        }

        public CustomTabsSession Session { get; } = new CustomTabsSession();
    }

    /// <summary>Opens a URL in the phone's browser as a tab over the app.</summary>
    public class CustomTabsIntent
    {
        public void LaunchUrl(Context context, Android.Net.Uri url) => Phone.OpenBrowser(url.ToString());

        /// <summary>The tab's look (colours, animations); nothing of it shows here.</summary>
        public class Builder
        {
            public Builder(CustomTabsSession session)
            {
            }

            public Builder SetToolbarColor(int color) => this;

            public Builder SetShowTitle(bool showTitle) => this;

            public Builder SetStartAnimations(Context context, int enterResId, int exitResId) => this;

            public Builder SetExitAnimations(Context context, int enterResId, int exitResId) => this;

            public Builder EnableUrlBarHiding() => this;

            public CustomTabsIntent Build() => new CustomTabsIntent();
        }
    }
}
