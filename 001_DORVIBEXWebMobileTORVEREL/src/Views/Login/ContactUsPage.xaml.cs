/*
 * Code-behind for a contact page: the constructor adds a close toolbar button when the view model
 * reports the login page, each text change revalidates the contact model, and a back press on the
 * base page asks the user to confirm sign-out before closing the app through a platform service.
 */
using System;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Login
{
    public partial class ContactUsPage : ContentPage
    {
        public ContactUsPage()
        {
            InitializeComponent();

            // Read after InitializeComponent, because the binding context must already be set; any
            // context that is not a ViewModelBase would fail here.
            ViewModelBase viewModel = BindingContext as ViewModelBase;
            if (viewModel.IsOnLoginPage())
            {
                // Hides the back arrow so the close item is the only route back to login.
                NavigationPage.SetHasBackButton(this, false);
                var closeToolBarItem = new ToolbarItem { IconImageSource = "ic_close.png" };
                closeToolBarItem.Command = viewModel.NavigateToLoginPageCommand;
                ToolbarItems.Add(closeToolBarItem);
            }
        }

        void OnMessageChange(object sender, TextChangedEventArgs e)
        {
            (BindingContext as ContactUsPageViewModel).ContactUsModel.Validate();
        }

        protected override bool OnBackButtonPressed()
        {
            if ((BindingContext as ViewModelBase).IsOnBasePage())
            {
                WarnUser();
                // Returning true consumes the back press, so the page stays put while the alert is
                // shown.
                return true;
            }

            return base.OnBackButtonPressed();
        }

        async void WarnUser()
        {
            // DisplayAlert yields true only when "Sign Out" (the accept button) is tapped.
            var close = await DisplayAlert("Warning", "You are about to be signed out. Tap \"Cancel\" to continue your session or tap \"Sign Out\" to end your session now.", "Sign Out", "Cancel");
            if (close)
            {
                DependencyService.Get<ICloseApplicaitonService>().CloseApplication();
            }
        }
    }
}
