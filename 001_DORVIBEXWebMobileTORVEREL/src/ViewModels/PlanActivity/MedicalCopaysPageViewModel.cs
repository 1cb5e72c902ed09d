/*
 * Loads the selected member's medical copays and keeps a full list and a filtered list for
 * display, narrowing the filtered one by a search string on each search. Loading starts in the
 * constructor and can be repeated through GetCopayCommand; when nothing is found the user is told
 * and taken back. Selecting a copay opens CopayPage with that copay.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity
{
    public class MedicalCopaysPageViewModel : ViewModelBase
    {
        private readonly IFacetsDataService _facetsDataService;

        private string _copayType;

        public ObservableCollection<Copay> Copays { get; set; } = new ObservableCollection<Copay>();
        public ObservableCollection<Copay> FilteredCopays { get; set; } = new ObservableCollection<Copay>();

        public MedicalCopaysPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IFacetsDataService facetsDataService, IAppStateService appStateService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Medical Copay";
            _facetsDataService = facetsDataService;
            GetCopayCommand = new DelegateCommand(ExecuteGetCopaysCommand);
            CopayGroupSelectedCommand = new DelegateCommand<Copay>(ExecuteCopaySelectedCommand);
            SearchCommand = new DelegateCommand<string>(FilterResults);
            ExecuteGetCopaysCommand();
        }

        public DelegateCommand GetCopayCommand { get; }

        public DelegateCommand<Copay> CopayGroupSelectedCommand { get; }

        public DelegateCommand<string> SearchCommand { get; }

        /// <summary>
        /// GetCopaysAsync handles its own errors, so a failed fetch still reaches the Count check,
        /// and an empty list shows "No Info" and navigates back. IsDoneLoading is set to true after
        /// that step as well.
        /// </summary>
        private async void ExecuteGetCopaysCommand()
        {
            try
            {
                IsBusy = true;
                IsDoneLoading = false;
                await CheckConnectivityAsync();
                await GetCopaysAsync();

                if (Copays.Count == 0)
                {
                    await DialogService.DisplayAlertAsync("No Info", "No Copay info found at this time.", "OK");
                    await NavigationService.GoBackAsync();
                }

                IsDoneLoading = true;
            }
            catch (System.Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task GetCopaysAsync()
        {
            try
            {
                // When no product is medical, FirstOrDefault returns null and reading ProductId
                // throws; the catch below handles it, and both lists keep their previous contents.
                var productId = AppStateService.SelectedMember.Products.FirstOrDefault(f => f.IsMedical).ProductId;
                var copays = await _facetsDataService.GetMedicalCopaysAsync(productId);
                // A reload replaces the lists instead of adding to them.
                Copays.Clear();
                FilteredCopays.Clear();

                foreach (var copay in copays)
                {
                    Copays.Add(copay);
                    FilteredCopays.Add(copay);
                }
            }
            catch (System.Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
        }

        /// <summary>
        /// Passes the copay object together with the fixed type value "MedicalCopay".
        /// </summary>
        private async void ExecuteCopaySelectedCommand(Copay copay)
        {
            var navParams = new NavigationParameters
            {
                { "Copay", copay },
                { "CopayType", "MedicalCopay" }
            };

            Navigate("CopayPage", navParams);
        }

        /// <summary>
        /// Matching is a case-insensitive substring test on ServicingGroup, so "lab" matches
        /// "Laboratory". A null or empty filter restores every copay, and the full Copays list is
        /// never changed here.
        /// </summary>
        private async void FilterResults(string filterStr)
        {
            var filteredCopays = Copays.ToList();

            if (!string.IsNullOrEmpty(filterStr))
            {
                filteredCopays = Copays.Where(x => x.ServicingGroup.ToLower().Contains(filterStr.ToLower())).ToList();
            }

            FilteredCopays.Clear();

            foreach (var copay in filteredCopays)
            {
                FilteredCopays.Add(copay);
            }
        }
    }
}
