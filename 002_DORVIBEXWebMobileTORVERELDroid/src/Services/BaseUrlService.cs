/*
 * Registers an IBaseUrl with DependencyService that returns the root of the app's bundled Android
 * assets as a file URL.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Droid.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(BaseUrlService))]
namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Services
{
    public class BaseUrlService : IBaseUrl
    {
        public string Get()
        {
            return "file:///android_asset/";
        }
    }
}
