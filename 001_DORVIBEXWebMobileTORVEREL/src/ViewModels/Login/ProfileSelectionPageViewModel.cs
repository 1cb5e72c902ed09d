/*
 * Lists the member profiles of the logged-in user and saves the chosen member and its parent
 * profile into shared app state. It then opens either push notification enrollment or the home
 * page. The constructor links each MemberDetails back to its profile, because the command handler
 * receives only the MemberDetails.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Login;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Home;
using NavigationPage = Xamarin.Forms.NavigationPage;
using System.Linq;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login
{
    public class ProfileSelectionPageViewModel : ViewModelBase
    {
        //page is bound to listview items source, saving reference here to select item in method using the command parameter
        public List<MemberProfile> MemberAccounts { get; private set; } = new List<MemberProfile>();
        private IAppStateService _appStateService;

        private IAppSettingsService _appSettingsService;

        public ProfileSelectionPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, IAppSettingsService appSettingsService)
       : base(navigationService, dialogService, appStateService)
        {
            Title = "Member Accounts";
            _appStateService = appStateService;
            _appSettingsService = appSettingsService;

            // LoggedInUserInfo is read during construction, so it must already be populated before
            // this page's view model is created.
            MemberAccounts = appStateService.LoggedInUserInfo.MemberProfiles.ToList();//Explicitly create a mutable list from the immutable one
            foreach (var profile in MemberAccounts)
            {
                // Each member gets a ParentMemberProfile link, which ExecuteSelectMemberCommand
                // reads to fill SelectedProfile.
                profile.MemberDetails.ToList().ForEach(x => x.ParentMemberProfile = profile);
            }

            SelectMemberCommand = new DelegateCommand<MemberDetails>(ExecuteSelectMemberCommand);
        }

        public MemberDetails SelectedDependent { get; set; }


        public DelegateCommand<MemberDetails> SelectMemberCommand { get; }

        private async void ExecuteSelectMemberCommand(MemberDetails dependent)
        {
            _appStateService.SelectedMember = dependent;
            _appStateService.SelectedProfile = dependent.ParentMemberProfile;
            // Resets the per-member EPMP state: EpmpEnabled goes back to null and the alert is
            // enabled again for the newly selected member.
            _appStateService.EpmpEnabled = null;
            _appStateService.ShowEpmpAlertAction = true;

            //Display push notification page on first login only
            var pushRegistered = await _appSettingsService.GetSettingAsync<bool>("IsPushNotificationsRegistered", false);
            // The setting defaults to false when missing, so the enrollment page is shown until
            // that setting is stored as true.
            if(!pushRegistered)
            {
                Navigate("/NotificationsEnrollmentPage");
            }
            else
            {
                // Absolute navigation rebuilds the stack as MainPage, then NavigationPage, then
                // HomePage, so the selection page is not left behind.
                Navigate($"/{nameof(MainPage)}/{nameof(NavigationPage)}/{nameof(HomePage)}");
            }
        }
    }
}
