// Stand-in for Android.Webkit (Mono.Android): a WebView that records what it is asked to load and its
// settings (no HTML is rendered here); the host reads Url, and Html for loaded data.
using Android.Content;

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebView(Context context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>The URL last loaded (the base URL for loaded HTML).</summary>
        public string Url { get; private set; }

        /// <summary>The HTML last loaded with LoadDataWithBaseURL; null after LoadUrl.</summary>
        public string Html { get; private set; }

        public void LoadUrl(string url)
        {
            Url = url;
            Html = null;
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
            Html = data;
        }
    }

    public class WebSettings
    {
        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }
}
