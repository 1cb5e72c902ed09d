using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Home
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : MasterDetailPage
	{
		public MainPage(IFeaturesManager featureManager)
		{
			InitializeComponent();

			// Runs after InitializeComponent so the XAML toolbar item is set; only the exact value
			// "Disabled" hides chat.
			if (featureManager.GetFeatures().MobileChat == "Disabled")
				ToolbarItems.Remove(SecureChat);
		}

	}
}
