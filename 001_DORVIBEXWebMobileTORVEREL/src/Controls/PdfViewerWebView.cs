/*
 * WebView subclass that adds a bindable string Uri property, one-way and null by default; this
 * class only stores it and registers no change callback.
 */
using System;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    public class PdfViewerWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
            nameof(Uri),
            typeof(string),
            typeof(PdfViewerWebView),
            default(string),
            BindingMode.OneWay);

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }
}
