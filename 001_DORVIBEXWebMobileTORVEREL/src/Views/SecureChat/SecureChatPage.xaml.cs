/*
 * Sends every absolute http or https link tapped in the chat web view to the device's external
 * browser rather than loading it in place. Other schemes and relative addresses are left to
 * navigate normally.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.SecureChat
{
    public partial class SecureChatPage : ContentPage
    {
        public SecureChatPage()
        {
            InitializeComponent();
        }
        public async void WebView_Navigating(object sender, WebNavigatingEventArgs args)
        {
            try
            {
                if (Uri.TryCreate(args.Url, UriKind.Absolute, out var uri)
                   && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    // Cancel is set before the await so the web view sees it while the event is
                    // still being handled. If parsing or opening throws, the catch also cancels.
                    args.Cancel = true;

                    await Browser.OpenAsync(args.Url, BrowserLaunchMode.External);
                }
            }
            catch (Exception) { args.Cancel = true; }
        }
    }
}
