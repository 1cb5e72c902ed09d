/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML and passes a submit event on
 * to the bound view model's registration command.
 */
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountVerificationPage : ContentPage
    {
        public AccountVerificationPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// BindingContext must already be an AccountVerificationPageViewModel; otherwise the
        /// as-cast yields null and the call throws.
        /// </summary>
        private async void OnSubmitPressed(System.Object sender, System.EventArgs args)
        {
             (this.BindingContext as AccountVerificationPageViewModel).RegistrationCommand.Execute();
        }
    }
}
