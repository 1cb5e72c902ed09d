/*
 * Shows a searchable list of copay items, taken either from a medical servicing group passed in
 * through navigation parameters or from the selected member's dental plan fetched from the data
 * service. OnNavigatedTo picks the source from the "CopayType" parameter. It stores the full list
 * in Copay and copies the items into FilteredCopays, which the view shows. SearchCommand rebuilds
 * FilteredCopays from Copay.Copays for each search string, so filtering does nothing until Copay
 * has been set. A separate command shows a fixed disclaimer text in an alert.
 */
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Prism.Commands;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Coverage
{
    public class CopayPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only to fetch dental copays; medical copays arrive complete through navigation
        /// parameters.
        /// </summary>
        private readonly IFacetsDataService _facetsDataService;
        public CopayPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, IFacetsDataService facetsDataService) :
            base(navigationService, dialogService, appStateService)
        {
            Title = "Copay Info";

            _facetsDataService = facetsDataService;

            // Created once, then cleared and refilled in place, so anything bound to it keeps
            // observing the same ObservableCollection instance.
            FilteredCopays = new ObservableCollection<CopayItem>();

            SearchCommand = new DelegateCommand<string>(FilterResults);
            ShowDisclaimerCommand = new DelegateCommand(ExecuteShowDiclaimerCommand);
        }

        /// <summary>
        /// Holds the unfiltered source list that every search starts from.
        /// </summary>
        private Copay _coapy;
        public Copay Copay
        {
            get => _coapy;
            set => SetProperty(ref _coapy, value);
        }

        private ObservableCollection<CopayItem> _fileredCoapys;
        public ObservableCollection<CopayItem> FilteredCopays
        {
            get => _fileredCoapys;
            set => SetProperty(ref _fileredCoapys, value);
        }

        public DelegateCommand<string> SearchCommand { get; }
        public DelegateCommand ShowDisclaimerCommand { get; }

        /// <summary>
        /// Rebuilds the visible list from the full source on every call, so narrowing and widening
        /// a search both work. A null or empty filter restores every item. Otherwise the match is a
        /// case-insensitive substring test on Name: "den" matches "Dental Exam" because both sides
        /// are lowered. Items with a null or empty Name are skipped by any non-empty filter.
        /// </summary>
        private async void FilterResults(string filterStr)
        {
            // Searching before the data arrives has nothing to filter.
            if (Copay == null) return;
            var results = Copay.Copays.ToList();

            if (!string.IsNullOrEmpty(filterStr))
            {
                results = Copay.Copays.Where(x => !string.IsNullOrEmpty(x.Name) && x.Name.ToLower().Contains(filterStr.ToLower()))
                            .ToList();
            }

            // Cleared before adding, so the results replace the previous filter's items instead of
            // being appended to them.
            FilteredCopays.Clear();

            foreach (var item in results)
            {
                FilteredCopays.Add(item);
            }

            return;
        }

        private async void ExecuteShowDiclaimerCommand()
        {
            var message =
                "Note: This is a benefit overview and will not display all aspects of your coverage. If your plan has a calendar year deductible, certain services may be subject to this deductible. Please refer to your Plan Documents. \n \n DISCLAIMER: All information listed herein is limited to the member's eligibility at the time of service and subject to the terms and conditions within the Evidence of Coverage. Limitations and maximums may apply. \n \n *DED = Deductible";

            await DialogService.DisplayAlertAsync("Dislcaimer", message, "OK");
            return;
        }

        /// <summary>
        /// Takes the ProductId of the selected member's first dental product and fetches that
        /// plan's copays. Each item is added both to FilteredCopays for display and to a new
        /// Copay's list, so later searches filter over the dental items.
        /// </summary>
        private async Task GetDentalCopays()
        {
            var planId = AppStateService.SelectedMember.Products.FirstOrDefault(f => f.IsDental).ProductId;

            var copays = await _facetsDataService.GetDentalCopaysAsync(planId);

            Copay = new Copay();

            // An empty result shows an alert and starts navigating back; the loop below then has
            // nothing to add.
            if (copays.Count == 0)
            {
                await DialogService.DisplayAlertAsync("No Info", "No Copay info found at this time.", "OK");
                await NavigationService.GoBackAsync();
            }

            foreach (var item in copays)
            {
                FilteredCopays.Add(item);
                Copay.Copays.Add(item);
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The home coverage page sets this to "MedicalCopay" or "DentalCopay"; any other value
            // leaves the list unchanged.
            var copayType = parameters.GetValue<string>("CopayType");

            if (copayType == "MedicalCopay")
            {
                // Medical copays arrive ready-made under the "Copay" key. A missing value leaves
                // the list empty and the busy flags untouched.
                Copay = parameters.GetValue<Copay>("Copay");

                if (Copay != null)
                {
                    IsBusy = true;
                    IsDoneLoading = false;

                    // For medical copays the page title becomes the servicing group name.
                    Title = Copay.ServicingGroup;

                    FilteredCopays.Clear();

                    foreach (var item in Copay.Copays)
                    {
                        FilteredCopays.Add(item);
                    }

                    IsBusy = false;
                    IsDoneLoading = true;
                }
            }
            else if (copayType == "DentalCopay")
            {
                Title = "Dental Copay";

                IsBusy = true;
                IsDoneLoading = false;

                // Awaited, so the busy flags below reset once the dental copays arrive.
                try
                {
                    await GetDentalCopays();
                }
                catch (Exception ex)
                {
                    // A failure while fetching is passed to the base handler, and execution
                    // continues to the flag resets below.
                    await HandleExceptionAsync(ex);
                }

                IsBusy = false;
                IsDoneLoading = true;
            }
        }
    }
}
