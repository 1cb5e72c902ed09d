/*
 * Builds a page whose navigation depends on checks made by the bound view model. Reached from the
 * login page, it hides the back button and adds a close toolbar item that runs the view model's
 * command to return to login. On the base page, the hardware back button shows a sign-out warning,
 * and confirming it closes the app.
 */
using System;
using Prism.Commands;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Login
{
    public partial class HelpfulLinksPage
    {
        public HelpfulLinksPage()
        {
            InitializeComponent();

            var viewModel = BindingContext as ViewModelBase;

            if (viewModel.IsOnLoginPage())
            {
                NavigationPage.SetHasBackButton(this, false);

                ToolbarItem closeToolBarItem = new ToolbarItem()
                {
                    IconImageSource = "ic_close.png",
                    Command = viewModel.NavigateToLoginPageCommand
                };

                ToolbarItems.Add(closeToolBarItem);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if ((BindingContext as ViewModelBase).IsOnBasePage())
            {
                WarnUser();

                // Returning true consumes the back press, so the page stays open while the alert
                // is shown.
                return true;
            }

            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// This runs unawaited from OnBackButtonPressed, which has already returned before the user
        /// answers.
        /// </summary>
        async void WarnUser()
        {
            var shouldLogout = await DisplayAlert("Warning", "You are about to be signed out. Tap \"Cancel\" to continue your session or tap \"Sign Out\" to end your session now.",
                                          "Sign Out", "Cancel");

            if (shouldLogout)
            {
                DependencyService.Get<ICloseApplicaitonService>().CloseApplication();
            }
        }
    }
}
