/*
 * Code-behind for a XAML-compiled page whose constructor only builds the layout declared in
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.BillingAndPayments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillingAndPaymentsHomePage : ContentPage
    {
        public BillingAndPaymentsHomePage()
        {
            InitializeComponent();
        }
    }
}
