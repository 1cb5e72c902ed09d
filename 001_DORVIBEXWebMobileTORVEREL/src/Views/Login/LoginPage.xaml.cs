/*
 * Builds the login page from its XAML, then sizes the background SVG image's bottom margin as a
 * fraction of the main display's pixel height.
 */
#pragma warning disable RCS1090
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Login;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class LoginPage : ContentPage
{
	public LoginPage()
	{
        try
        {
            InitializeComponent();
            // Taller displays get a smaller ratio; for example, a height of 2400 gives 0.08 and a
            // margin of 192, while 1600 gives 0.12 and also 192.
            double bottomMarginRatio = DeviceDisplay.MainDisplayInfo.Height > 2000 ? .08 : .12;
            var bottomMargin = DeviceDisplay.MainDisplayInfo.Height * bottomMarginRatio;
            this.BackgroundSvgImage.Margin = new Thickness(0, 0, 0, bottomMargin);
        }
        catch (Exception ex)
        {
            throw ex;
        }

    }
}
