/*
 * Android renderer for PdfViewerWebView that shows a PDF by loading the bundled pdf.js viewer
 * page, passing the file as its file query parameter. It does this each time the element's Uri
 * property changes.
 */
using Android.Content;
using System;
using System.ComponentModel;
using DORVIBEX.Web.Mobile.TORVEREL.Controls;
using DORVIBEX.Web.Mobile.TORVEREL.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(PdfViewerWebView), typeof(PdfViewerWebViewRenderer))]
namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Renderers
{
    public class PdfViewerWebViewRenderer : WebViewRenderer
    {
        public PdfViewerWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == "Uri")
            {
                var pdfViewerWebView = Element as PdfViewerWebView;

                // A null or empty Uri leaves the current page as it is.
                if (!String.IsNullOrEmpty(pdfViewerWebView.Uri))
                {
                    var navigationUrl = "file://" + pdfViewerWebView.Uri;

                    // The viewer page is itself loaded from a file URL and has to read another
                    // file URL, which needs this setting.
                    Control.Settings.AllowUniversalAccessFromFileURLs = true;
                    Control.LoadUrl("file:///android_asset/pdfjs/web/viewer.html?file=" + navigationUrl);
                }
            }
        }
    }
}
