/*
 * Loads the copay entries for the selected member's pharmacy product into a bound collection and
 * shows a fixed disclaimer on request. ExecuteGetPharmacyCopayCommand sets the busy flag, checks
 * connectivity, awaits GetPharmacyCopays, then shows an alert and goes back if the list is empty.
 * Unlike the other health-data pages, it makes no access check and does not reload on a member
 * change.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class PharmacyCopaysPageViewModel : ViewModelBase
    {
        IFacetsDataService _facetsDataService;

        /// <summary>
        /// Backing field so that replacing the whole collection raises a change notification
        /// through SetProperty.
        /// </summary>
        ObservableCollection<PharmacyCopay> _pharmacyCopays;

        public PharmacyCopaysPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, IFacetsDataService facetsDataService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Pharmacy Copay";

            _facetsDataService = facetsDataService;
            PharmacyCopays = new ObservableCollection<PharmacyCopay>();
            GetPharmacyCopayCommand = new DelegateCommand(ExecuteGetPharmacyCopayCommand);
            ShowDisclaimerCommand = new DelegateCommand(ExecuteShowDisclaimerCommand);
            // Not awaited; the constructor returns while the copays load.
            ExecuteGetPharmacyCopayCommand();
        }

        public ObservableCollection<PharmacyCopay> PharmacyCopays
        {
            get => _pharmacyCopays;
            set => SetProperty(ref _pharmacyCopays, value);
        }

        public DelegateCommand GetPharmacyCopayCommand { get; }
        
        public DelegateCommand ShowDisclaimerCommand { get; }

        /// <summary>
        /// IsBusy is set before the try and cleared in finally, so it drops back to false whether
        /// the load succeeds, finds nothing or fails.
        /// </summary>
        public async void ExecuteGetPharmacyCopayCommand()
        {
            IsBusy = true;
            IsDoneLoading = false;

            try
            {
                await CheckConnectivityAsync();
                await GetPharmacyCopays();

                // GetPharmacyCopays catches its own errors, so a failed first load leaves the list
                // empty and ends here with the alert and the navigation back.
                if (PharmacyCopays.Count == 0)
                {
                    await DialogService.DisplayAlertAsync("No Info", "No Pharmacy Copay info found at this time.", "OK");
                    await NavigationService.GoBackAsync();
                }

                IsDoneLoading = true;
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

        public async Task GetPharmacyCopays()
        {
            try
            {
                // First throws InvalidOperationException when no product has IsPharmacy set; the
                // catch below handles it, and the list keeps whatever it held before.
                var productId = AppStateService.SelectedMember.Products.First(f => f.IsPharmacy).ProductId;
                // Clear follows this await, so if the request fails on a reload, the earlier
                // entries stay on screen and no empty-list alert appears.
                var pharmacyCopays = await _facetsDataService.GetPharmacyCopaysAsync(productId);
                // A reload replaces the list instead of adding to it.
                PharmacyCopays.Clear();

                // Entries are kept in the order the service returns them; no sorting is applied.
                foreach (var pharmacyCopay in pharmacyCopays)
                {
                    PharmacyCopays.Add(pharmacyCopay);
                }
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
        }

        /// <summary>
        /// Shows a static text in a single-button alert; it needs no data and no connectivity.
        /// </summary>
        public async void ExecuteShowDisclaimerCommand()
        {
            string desclaimer =
                "The Prescription Drug Lists can be located on the health plan's website, select " +
                "I Need Help with Pharmacy. If you need additional assistance, contact Member Services. The URL for the website and the appropriate " +
                "telephone number can be found on the back of your ID Card. Members may also receive certain maintenance covered drugs found on the Preferred " +
                "Drug List through our mail-order program. For more information please call the telephone number on the back of your ID card.";

            await DialogService.DisplayAlertAsync("Dislcaimer", desclaimer, "OK");
        }
    }
}
