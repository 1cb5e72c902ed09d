/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.PlanActivity
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InvoicesPage : ContentPage
	{
		public InvoicesPage()
		{
			InitializeComponent();
		}
	}
}
