/*
 * Loads the selected member's problems into an observable list, newest RecordedDTTM first. The
 * load runs from the constructor and again when OnSelectedMemberChange is invoked. It checks
 * connectivity and access to dependent information first, and an empty result shows an alert and
 * navigates back. IsDoneLoading becomes true only after a load that passed the access check.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class ProblemsPageViewModel : ViewModelBase
    {
        #region Services

        private IHealthRecordService _healthRecordService;

        #endregion

        #region Constructor

        public ProblemsPageViewModel(INavigationService navigationService
            , IPageDialogService dialogService
            , IAppStateService appStateService
            , IHealthRecordService healthRecordService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Problems";

            _healthRecordService = healthRecordService;

            Problems = new ObservableCollection<Problem>();
            GetProblemsCommand = new DelegateCommand(ExecuteGetProblemsCommand);

            OnSelectedMemberChange = () =>
            {
                ExecuteGetProblemsCommand();
            };

            // The constructor starts the load without awaiting it, since ExecuteGetProblemsCommand
            // is async void.
            ExecuteGetProblemsCommand();
        }

        #endregion

        #region Properties

        public ObservableCollection<Problem> Problems { get; set; }

        #endregion

        #region Commands

        public async void ExecuteGetProblemsCommand()
        {
            try
            {
                IsBusy = true;
                // IsDoneLoading stays false when access is denied or an exception is caught, so
                // only a completed fetch marks the page as loaded.
                IsDoneLoading = false;

                await CheckConnectivityAsync();

                var canViewInfot = await VerifyAccessToDependentInfoAsync();
                if (canViewInfot == false)
                    return;
                else
                {
                    await GetProblems();

                    if (Problems.Count == 0)
                    {
                        await DialogService.DisplayAlertAsync("No Problems"
                                                        , "No Problems found at this time."
                                                        , "OK");

                        await NavigationService.GoBackAsync();
                    }

                    IsDoneLoading = true;
                }
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, true);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task GetProblems()
        {
            // Emptying the list before the request keeps the previous member's problems off screen
            // while the fetch is awaited.
            Problems.Clear();

            var info = await _healthRecordService
                .GetProblemsAsync(AppStateService.SelectedMember.Mrn);

            // Later RecordedDTTM values come first: records stamped on the 3rd, 1st and 2nd of a
            // month are added in the order 3rd, 2nd, 1st.
            foreach (var i in info.OrderByDescending(o => o.RecordedDTTM))
            {
                Problems.Add(i);
            }
        }

        public DelegateCommand GetProblemsCommand { get; }

        #endregion
    }
}
