// Stand-in for Android.Webkit (Mono.Android): a WebView that records what it is asked to load and its
// settings (no HTML is rendered here); the host reads Url, and Html for loaded data. Like Android's, it loads a
// file:///android_asset/ URL only when that file is in the app package (the head's Assets folder).
using System;
using System.IO;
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

        /// <summary>Why the last URL did not load (Android shows "Webpage not available"); null when it loaded.</summary>
        public string Error { get; private set; }

        public void LoadUrl(string url)
        {
            Url = url;
            Html = null;
            Error = IsMissingAsset(url) ? "net::ERR_FILE_NOT_FOUND" : null;
        }

        private static bool IsMissingAsset(string url)
        {
            const string assets = "file:///android_asset/";
            if (!url.StartsWith(assets, StringComparison.Ordinal))
            {
                return false;
            }
            var path = Uri.UnescapeDataString(url.Substring(assets.Length).Split('?', '#')[0]);
            return !File.Exists(Path.Combine(AppContext.BaseDirectory, "Assets", path));
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
            Html = data;
            Error = null;
        }
    }

    public class WebSettings
    {
        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }
}
