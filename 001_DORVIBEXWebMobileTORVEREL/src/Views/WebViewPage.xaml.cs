/*
 * Code-behind for a page whose back and forward buttons move through the webView's history. Each
 * handler does nothing when there is no page in that direction.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views
{
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage()
        {
            InitializeComponent();
        }

        private void OnBackClicked(object sender, System.EventArgs e)
        {
            if (webView.CanGoBack)
            {
                webView.GoBack();
            }
        }

        private void OnFowardClicked(object sender, System.EventArgs e)
        {
            if(webView.CanGoForward)
            {
                webView.GoForward();
            }
        }
    }
}
