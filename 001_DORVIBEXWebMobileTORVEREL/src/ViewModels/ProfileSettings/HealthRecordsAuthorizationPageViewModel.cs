/*
 * Reads whether the member has opted in to health-record authorization, binds the answer to a
 * toggle, and posts the toggle's value back on save. The read starts in the constructor as an
 * async void call, and if it fails the user sees an error and is sent back. Saving also navigates
 * back once the service call returns.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.ProfileSettings
{
    public class HealthRecordsAuthorizationPageViewModel : ViewModelBase
    {

        private readonly IFacetsDataService _facetsDataService;
        private bool _ishealthRecordAuthorized;

        public HealthRecordsAuthorizationPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            IFacetsDataService facetsDataService) : base(navigationService, dialogService, appStateService)
        {
            Title = "Health Records Authorization";
            _facetsDataService = facetsDataService;

            SaveAuthorizationCommand = new DelegateCommand(SaveAuthorization);

            GetHealthRecordsAuthorization();
        }

        public bool IsHealthRecordAuthorized
        {
            get => _ishealthRecordAuthorized;
            set => SetProperty(ref _ishealthRecordAuthorized, value);
        }

        public DelegateCommand SaveAuthorizationCommand { get; }
        private async void GetHealthRecordsAuthorization()
        {
            try
            {
                IsBusy = true;
                // The service's OptIn value sets the toggle's starting state.
                IsHealthRecordAuthorized = (await _facetsDataService.GetHealthRecordAuthorizationAsync()).OptIn;
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
                NavigationService.GoBackAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void SaveAuthorization()
        {
            try
            {
                IsBusy = true;

                // OptIn carries whatever the toggle holds at save time. The member number is read
                // from SelectedProfile rather than SelectedMember.
                var authorization = new HealthRecordAuthorization()
                {
                    OptIn = IsHealthRecordAuthorized,
                    MemberNumber = AppStateService.SelectedProfile.MemberNumber
                };

                await _facetsDataService.SaveHealthRecordAuthorizationAsync(authorization);
                NavigationService.GoBackAsync();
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
