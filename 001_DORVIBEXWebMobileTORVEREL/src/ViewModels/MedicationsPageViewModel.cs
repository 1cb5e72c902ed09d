/*
 * Loads the selected member's medications from the health record service into an observable list
 * and controls when that list is shown. The load runs once from the constructor and again whenever
 * OnSelectedMemberChange is invoked. Each run checks connectivity and access to dependent
 * information before fetching, and an empty result shows an alert and navigates back.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class MedicationsPageViewModel : ViewModelBase
    {
        #region Services

        private IHealthRecordService _healthRecordService;

        #endregion

        #region Constructor

        public MedicationsPageViewModel(INavigationService navigationService
            , IPageDialogService dialogService
            , IAppStateService appStateService
            , IHealthRecordService healthRecordService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Medications";

            _healthRecordService = healthRecordService;

            Medications = new ObservableCollection<Medication>();

            GetMedicationsCommand = new DelegateCommand(ExecuteGetMedicationsCommand);

            OnSelectedMemberChange = () =>
            {
                ExecuteGetMedicationsCommand();
            };

            // Loading starts as soon as the view model is built; because the method is async void,
            // the constructor does not wait for it.
            ExecuteGetMedicationsCommand();
        }

        #endregion

        #region Properties

        private ObservableCollection<Medication> _medications;
        public ObservableCollection<Medication> Medications
        {
            get { return _medications; }
            set { SetProperty(ref _medications, value); }
        }

        private bool _isMedicationsListViewVisible;
        public bool IsMedicationsListViewVisible
        {
            get { return _isMedicationsListViewVisible; }
            set { SetProperty(ref _isMedicationsListViewVisible, value); }
        }

        #endregion

        #region Commands

        private DelegateCommand GetMedicationsCommand { get; }

        public async void ExecuteGetMedicationsCommand()
        {
            try
            {
                IsBusy = true;
                // The list is hidden until a load passes the access check; after denied access or
                // a caught exception it stays hidden.
                IsMedicationsListViewVisible = false;

                await CheckConnectivityAsync();

                // A false result stops the load early, and the finally block still clears IsBusy.
                var canViewInfot = await VerifyAccessToDependentInfoAsync();
                if (canViewInfot == false)
                    return;
                else
                {
                    await GetMedications();

                    // An empty result alerts the user and leaves the page instead of showing an
                    // empty list.
                    if (Medications.Count == 0)
                    {
                        await DialogService.DisplayAlertAsync("No Medications"
                                                        , "No Medications found at this time."
                                                        , "OK");

                        await NavigationService.GoBackAsync();
                    }

                    IsMedicationsListViewVisible = true;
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

        #endregion

        #region Methods

        public async Task GetMedications()
        {
            // Clearing first empties the list while the request is awaited, so the previous
            // member's medications are not shown during the wait.
            Medications.Clear();

            // AppStateService.SelectedMember must be set, since its Mrn keys the request.
            var info = await _healthRecordService
                .GetMedicationsAsync(AppStateService.SelectedMember.Mrn);
            // Cleared again: a load that overlapped this one may have filled the list meanwhile.
            Medications.Clear();

            foreach (var m in info)
            {
                Medications.Add(m);
            }
        }

        #endregion
    }
}
