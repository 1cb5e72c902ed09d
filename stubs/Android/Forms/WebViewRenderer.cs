// Stand-in for Xamarin.Forms.Platform.Android's renderer types, WebViewRenderer and ColorExtensions (the Android
// platform assembly of Xamarin.Forms, not served for net10.0): a renderer is made by the Registrar for a view of
// a shown page; the WebView's native Control records what it loads (no HTML is rendered here).
using System.ComponentModel;
using AContext = global::Android.Content.Context;
using AWebView = global::Android.Webkit.WebView;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>The native side of a Forms element.</summary>
    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    /// <summary>Shows a Forms WebView in an Android WebView (Control): loads its Source and reports navigation.</summary>
    public class WebViewRenderer : IVisualElementRenderer
    {
        private readonly AContext _context;

        public WebViewRenderer(AContext context)
        {
            _context = context;
        }

        public WebView Element { get; private set; }

        /// <summary>The native web view (its Url is what the page shows).</summary>
        public AWebView Control { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            Element = (WebView)element;
            Control = new AWebView(_context);
            Element.PropertyChanged += (sender, e) => OnElementPropertyChanged(sender, e);
            Load();
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
            {
                Load();
            }
        }

        /// <summary>Loads the element's Source, raising Navigating (which may cancel) and Navigated as the page starts and finishes.</summary>
        private void Load()
        {
            var source = Element.Source;
            var html = source as HtmlWebViewSource;
            var url = html != null ? html.BaseUrl : (source as UrlWebViewSource)?.Url;
            if (html != null ? string.IsNullOrEmpty(html.Html) : string.IsNullOrEmpty(url))
            {
                return;
            }
            var controller = (IWebViewController)Element;
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            controller.SendNavigating(navigating);
            if (navigating.Cancel)
            {
                return;
            }
            if (html != null)
            {
                Control.LoadDataWithBaseURL(html.BaseUrl, html.Html, "text/html", "UTF-8", null);
            }
            else
            {
                Control.LoadUrl(url);
            }
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
        }
    }

    public static class ColorExtensions
    {
        /// <summary>The Android colour of a Forms colour.</summary>
        public static global::Android.Graphics.Color ToAndroid(this Color color) =>
            new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
    }
}
