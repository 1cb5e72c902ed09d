/*
 * Loads the selected member's allergens from the health record service into a bound collection
 * sorted by name, and reloads them whenever the selected member changes.
 * ExecuteGetAllergensCommand wraps each load with the busy flag, the connectivity and access
 * checks, an alert that navigates back when nothing is found, and exception handling. GetAllergens
 * does the fetch and fills the list.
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
    public class AllergensPageViewModel : ViewModelBase
    {
        IHealthRecordService _healthRecordService;

        public AllergensPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            IHealthRecordService healthRecordService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Allergens";
            _healthRecordService = healthRecordService;
            Allergens = new ObservableCollection<Allergen>();
            GetAllergensCommand = new DelegateCommand(ExecuteGetAllergensCommand);

            // Assigned before the first load so that a member change after construction takes the
            // same reload path; each change starts a new load without waiting for one already
            // running.
            OnSelectedMemberChange = () => ExecuteGetAllergensCommand();

            // Not awaited, since the method is async void: the constructor returns while the load
            // continues, and the outcome reaches the page only through Allergens, IsBusy and
            // IsDoneLoading.
            ExecuteGetAllergensCommand();
        }

        public ObservableCollection<Allergen> Allergens { get; set; }
        
        DelegateCommand GetAllergensCommand { get; }

        async Task GetAllergens()
        {
            // Emptied before the await so the previous member's entries are not shown while the
            // new list is fetched.
            Allergens.Clear();

            // Exceptions from this call are not caught here; they reach the catch in
            // ExecuteGetAllergensCommand.
            var allergens = await _healthRecordService.GetAllergensAsync(AppStateService.SelectedMember.Mrn);
            // Cleared again: a load that overlapped this one may have filled the list meanwhile.
            Allergens.Clear();

            // Ascending by Name, e.g. Peanut, Dust, Latex are listed as Dust, Latex, Peanut.
            foreach (var allergen in allergens.OrderBy(o => o.Name))
            {
                Allergens.Add(allergen);
            }
        }

        /// <summary>
        /// async void so it fits DelegateCommand's Action and can run from the constructor;
        /// failures go to HandleExceptionAsync instead of escaping, and IsBusy is cleared in
        /// finally on every path.
        /// </summary>
        async void ExecuteGetAllergensCommand()
        {
            IsBusy = true;
            IsDoneLoading = false;

            try
            {
                await CheckConnectivityAsync();

                // When access is not verified, nothing is loaded, no alert is shown and
                // IsDoneLoading stays false.
                if (await VerifyAccessToDependentInfoAsync())
                {
                    await GetAllergens();

                    // After the alert and the navigation back, IsDoneLoading is still set to true
                    // below.
                    if (Allergens.Count == 0)
                    {
                        await DialogService.DisplayAlertAsync("No Allergens", "No Allergens found at this time.", "OK");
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
    }
}
