/*
 * Shows the app's name, version and build as read through Xamarin.Essentials AppInfo. The page
 * sets only its title and offers no actions.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.ProfileSettings
{
    public class AppInfoPageViewModel : ViewModelBase
    {
        public AppInfoPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            IEmailService emailService) : base(navigationService, dialogService, appStateService)
        {
            Title = "App Info";
        }

        public string AppName => AppInfo.Name;

        public string Version => AppInfo.VersionString;

        public string Build => AppInfo.BuildString;
    }
}
