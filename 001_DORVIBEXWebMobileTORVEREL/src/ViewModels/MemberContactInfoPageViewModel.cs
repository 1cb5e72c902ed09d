/*
 * Loads the signed-in user's profile settings and copies the email and phone into a validating
 * form bound to the page. On save it writes the form values back into the same profile object and
 * sends it. The load runs from the constructor as an async void call, so the form starts empty and
 * fills when the service answers. Saving depends on that load having set UserProfile.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    using Models;
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using Services;
    using System;
    using System.Text.RegularExpressions;

    public class MemberContactInfoPageViewModel : ViewModelBase
    {
        private UserProfileSettings _userProfile;
        private IFacetsDataService _facetsDataService;
        public MemberContactInfoPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            IFacetsDataService facetsDataService) : base(navigationService, dialogService, appStateService)
        {
            Title = "Edit Contact Info";
            _facetsDataService = facetsDataService;

            GetUserProfileCommand = new DelegateCommand(ExecuteGetUserProfileCommand);
            SaveUserProfileCommand = new DelegateCommand(ExecuteSaveUserProfileCommand);
            // Created before the load starts so the page's bindings have fields to attach to.
            UserProfileForm = new UserProfileSettingsForm();

            ExecuteGetUserProfileCommand();
        }

        public UserProfileSettings UserProfile
        {
            get => _userProfile;
            set => SetProperty(ref _userProfile, value);
        }

        public UserProfileSettingsForm UserProfileForm { get; set; }

        public DelegateCommand GetUserProfileCommand { get; }
        public DelegateCommand SaveUserProfileCommand { get; }

        private async void ExecuteGetUserProfileCommand()
        {
            try
            {
                IsBusy = true;

                UserProfile = await _facetsDataService.GetUserProfileSettings();

                UserProfileForm.AysEmail.Value = UserProfile.AysEmail;
                // Keeps digits only before validation sees it, so "(555) 123-4567" becomes
                // "5551234567".
                UserProfileForm.Phone.Value = Regex.Replace(UserProfile.Phone, "[^0-9]", "");
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void ExecuteSaveUserProfileCommand()
        {
            try
            {
                IsBusy = true;

                // Invalid input never reaches the service, and the user stays on the page with an
                // alert.
                if (UserProfileForm.IsValid())
                {
                    // Fields that are not on the form keep the values loaded earlier, so they are
                    // sent back as they came.
                    UserProfile.AysEmail = UserProfileForm.AysEmail.Value;
                    UserProfile.Phone = UserProfileForm.Phone.Value;

                    await _facetsDataService.SaveUserProfileSettings(UserProfile);
                    await NavigationService.GoBackAsync();
                }
                else
                {
                    await DialogService.DisplayAlertAsync("Invalid Data", "Make sure the info you entered is valid.", "OK");
                }
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
