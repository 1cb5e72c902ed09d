/*
 * Loads the selected member's immunizations from the health record service into a bound
 * collection, newest first, and reloads them whenever the selected member changes.
 * ExecuteGetImmunizationsCommand wraps each load with the busy flag, the connectivity and access
 * checks, an alert that navigates back when the list is empty, and exception handling.
 * GetImmuniztions fetches the records and fills the list.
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
    public class ImmunizationsPageViewModel : ViewModelBase
    {
        IHealthRecordService _healthRecordService;

        public ImmunizationsPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            IHealthRecordService healthRecordService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Immunizations";
            _healthRecordService = healthRecordService;
            Immunizations = new ObservableCollection<Immunization>();
            GetImmunizationsCommand = new DelegateCommand(ExecuteGetImmunizationsCommand);

            // Set before the first load so a later member change reuses the same command path;
            // each change starts a new, unawaited load.
            OnSelectedMemberChange = () => ExecuteGetImmunizationsCommand();

            // Starts loading without awaiting it, so the constructor returns before any data
            // arrives.
            ExecuteGetImmunizationsCommand();
        }

        public ObservableCollection<Immunization> Immunizations { get; set; }

        async Task GetImmuniztions()
        {
            // Emptied first so the previous member's records disappear while the request is
            // pending.
            Immunizations.Clear();

            // No catch here: a failure in this call is handled by ExecuteGetImmunizationsCommand.
            var immunizations = await _healthRecordService.GetImmunizationsAsync(AppStateService.SelectedMember.Mrn);
            // Cleared again: a load that overlapped this one may have filled the list meanwhile.
            Immunizations.Clear();

            // Descending by RecordedDTTM, so a record from last month is listed before one from
            // last year.
            foreach (var immunization in immunizations.OrderByDescending(o => o.RecordedDTTM))
            {
                Immunizations.Add(immunization);
            }
        }

        /// <summary>
        /// The flags are set inside the try, but IsBusy is still reset in finally whether the load
        /// succeeds, finds nothing or throws.
        /// </summary>
        async void ExecuteGetImmunizationsCommand()
        {
            try
            {
                IsBusy = true;
                IsDoneLoading = false;

                await CheckConnectivityAsync();

                // When access is not verified, the list is left untouched, no alert appears and
                // IsDoneLoading stays false.
                if (await VerifyAccessToDependentInfoAsync())
                {
                    await GetImmuniztions();

                    // The empty-list alert and the navigation back are awaited in order, and
                    // IsDoneLoading is then set to true anyway.
                    if (Immunizations.Count == 0)
                    {
                        await DialogService.DisplayAlertAsync("No Immunizations", "No Immunizations found at this time.", "OK");
                        await NavigationService.GoBackAsync();
                    }

                    IsDoneLoading = true;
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

        public DelegateCommand GetImmunizationsCommand { get; }
    }
}
