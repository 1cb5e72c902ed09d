using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.WebUtilities;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Location = Xamarin.Essentials.Location;
using Map = Xamarin.Forms.Maps.Map;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.CareOptions
{
    /// <summary>
    /// View model for the care locations map page. It keeps the full API result in _careLocations
    /// and shows a filtered and sorted copy in CareLocations, so filter changes never call the API
    /// again.
    /// </summary>
    public class CareLocationsPageViewModel : ViewModelBase
    {
        private readonly ITorverelService _torverelService;

        /// <summary>
        /// These strings are both shown in the pickers and compared against the selected values, so
        /// changing the text here changes the matching too.
        /// </summary>
        private const string ALL_FACILITY_TYPES = "All Specialty Types";
        private const string DISTANCE_SORT_OPTION = "Sort By Distance";
        private const string NAME_SORT_OPTION = "Sort By Name";


        /// <summary>
        /// Used as the search centre for the zip code lookup, for distances and for map centring.
        /// It is replaced by the device location or by a geocoded search area.
        /// </summary>
        private Position _currentSearchAreaPosition;
        private List<CareLocation> _careLocations = new List<CareLocation>();
        private SearchRadiusOption _selectedSearchRadiusOption;
        private string _selectedFacilityTypeOption;
        private string _searchArea;
        private string _selectedSortOption;

        /// <summary>
        /// Map on the UI
        /// </summary>
        public Map CareLocationsMap { get; set; } = new Map();

        /// <summary>
        /// Inital list of care locations for the visible search area
        /// </summary>
        public ObservableCollection<CareLocation> CareLocations { get; set; } = new ObservableCollection<CareLocation>();

        /// <summary>
        /// Distance Options (1-5 miles...)
        /// </summary>
        public ObservableCollection<SearchRadiusOption> SearchRadiusOptions { get; set; } = new ObservableCollection<SearchRadiusOption>();

        /// <summary>
        /// Filter Options (Nurse, Dentist...)
        /// </summary>
        public ObservableCollection<string> FacilityTypeOptions { get; set; } = new ObservableCollection<string>{ ALL_FACILITY_TYPES };

        /// <summary>
        /// Sorting Options (distance, name)
        /// </summary>
        public ObservableCollection<string> SortOptions { get; set; } = new ObservableCollection<string>{ DISTANCE_SORT_OPTION, NAME_SORT_OPTION };

        /// <summary>
        /// Radius to search for care locations
        /// </summary>
        public SearchRadiusOption SelectedSearchRadiusOption
        {
            get => _selectedSearchRadiusOption;
            set => SetProperty(ref _selectedSearchRadiusOption, value);
        }

        /// <summary>
        /// Filters search results by the selected facility filter
        /// </summary>
        public string SelectedFacilityTypeOption
        {
            get => _selectedFacilityTypeOption;
            set => SetProperty(ref _selectedFacilityTypeOption, value);
        }

        /// <summary>
        /// User entered search Area
        /// </summary>
        public string SearchArea
        {
            get => _searchArea;
            set => SetProperty(ref _searchArea, value);
        }

        /// <summary>
        /// Sorts search results for the currently selected sorting option
        /// </summary>
        public string SelectedSortOption
        {
            get => _selectedSortOption;
            set => SetProperty(ref _selectedSortOption, value);
        }

        /// <summary>
        /// True will show current location button for ios
        /// </summary>
        public bool ShowLocationButton => Device.RuntimePlatform == Device.iOS;

        /// <summary>
        /// Filters search results based on the current filter options
        /// </summary>
        public DelegateCommand FilterSearchResultsCommand { get; }

        /// <summary>
        /// Tells the app to get the latitude and longitude for the SearchArea
        /// and then start a new search
        /// </summary>
        public DelegateCommand ChangeSearchAreaCommand { get; }

        /// <summary>
        /// Centers the map on the current location
        /// </summary>
        public DelegateCommand ScrollToCurrentLocationCommand { get; }

        /// <summary>
        /// Attempts to call the selected location
        /// </summary>
        public DelegateCommand<CareLocation> OnCallTappedCommand { get; }

        /// <summary>
        /// Attempts to get directions to the selected location
        /// </summary>
        public DelegateCommand<CareLocation> OnDirectionsTappedCommand { get; }

        public CareLocationsPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            ITorverelService torverelService) : base(navigationService, dialogService, appStateService)
        {
            Title = "Care Locations";

            _torverelService = torverelService;

            // Filtering only reorders the cached list, so it runs synchronously with no network
            // call.
            FilterSearchResultsCommand = new DelegateCommand(FilterAndSortSearchResults);

            ChangeSearchAreaCommand = new DelegateCommand(async () => await ChangeSearchAreaAsync());

            // Half a mile radius zooms in closely on the user when the location button is tapped.
            ScrollToCurrentLocationCommand = new DelegateCommand(async () => await ShowCurrentLocationAsync(0.5D));

            OnCallTappedCommand = new DelegateCommand<CareLocation>(async (location) => await OnCallTapedAsync(location));

            OnDirectionsTappedCommand = new DelegateCommand<CareLocation>(async (location) => GetDirectionsAsync(location) );

            // Init is async void, so the constructor returns before the location and the first
            // search complete. Exceptions not caught inside it are never observed by a caller.
            Init();
        }

        /// <summary>
        /// Required checks then defaults shown options for map 
        /// and shows initial search results
        /// </summary>
        private async void Init()
        {
            IsBusy = true;

            // Leaving here keeps IsBusy true and the options unset. GetCurrentLocationAsync has
            // already navigated back in that case.
            if (!(await ShowCurrentLocationAsync(10)))
            {
                return;
            }

            // Options are added to the existing list. Running this a second time would add
            // duplicate radius entries.
            AddSearchRadiusOptionsToExistingList();
            // This must run after the radius list is filled, because First throws if no 10 mile
            // option exists.
            SetSearchRadiusSortAndFactilityOptions();

            await GetCareLocationsAsync();

            IsBusy = false;
        }

        /// <summary>
        /// Gets the current location and centers the map on it
        /// </summary>
        /// <returns>true if user grants access else false will send user back to previous screen</returns>
        private async Task<bool> ShowCurrentLocationAsync(double radius)
        {
            var location = await GetCurrentLocationAsync();

            if (location != null)
            {
                // save the search area
                _currentSearchAreaPosition = new Position(location.Latitude, location.Longitude);

                var mapSpan = MapSpan.FromCenterAndRadius(_currentSearchAreaPosition,
                            Distance.FromMiles(radius));

                //center on map
                CareLocationsMap.MoveToRegion(mapSpan);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Fetches care locations from the member API depending on:
        /// 1. MemberCk
        /// 2. Zip code of the searched area
        /// </summary>
        private async Task GetCareLocationsAsync()
        {
            try
            {
                IsBusy = true;

                await CheckConnectivityAsync();

                // Zip codes are used over the full address since searching by address
                // may not have the correct radius applied
                string zipCodes = await GetZipCodeAroundCurrentLocationAsync();
                // GetZipCodeAroundCurrentLocationAsync has already alerted the user. The old
                // results are kept.
                if (string.IsNullOrEmpty(zipCodes))
                {
                    return;
                }

                // Call the API
                List<CareLocation> careLocations = await _torverelService.GetCareLocationsAsync(zipCodes, AppStateService.SelectedMember.MemberCk);

                // If no care locations returned alert the user.
                if (careLocations.Count == 0)
                {
                    // With no typed search area, the message refers to the device location.
                    string addressMessage = (string.IsNullOrEmpty(_searchArea)) 
                        ? "at your current location" 
                        : $"in {_searchArea}";

                    await DialogService.DisplayAlertAsync("No Results Found", $"No medical care locations found {addressMessage} at this time. ", "OK");
                    return;
                }

                // clear any old data
                _careLocations.Clear();

                careLocations.ForEach(l => _careLocations.Add(l));

                // Distances must be set before filtering, because the radius filter compares
                // Distance.
                CalculateDistanceFromCurrentLocation(_careLocations);

                // This rebuilds the specialty list from the new results, but
                // SelectedFacilityTypeOption is kept.
                GetFacilityOptions();


                FilterAndSortSearchResults();

                // This uses the first item of the sorted CareLocations, so it depends on
                // FilterAndSortSearchResults running first.
                SortMapByNearestLocations();
            }
            catch (Exception ex)
            {
                // Any failure, including a connectivity failure, leaves the page.
                await HandleExceptionAsync(ex, true);
                await NavigationService.GoBackAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Filters the care locations depending on the selected
        /// facility type and search radius
        /// 
        /// The results are then
        /// sorted out either by distance or name
        ///
        /// This is saved to the Observable list.
        /// </summary>
        private void FilterAndSortSearchResults()
        {
            // reset the list
            CareLocations.Clear();

            string propertyName = string.Empty;
            // Distance is the default when no sort option has been chosen yet.
            if (string.IsNullOrEmpty(SelectedSortOption) || SelectedSortOption == DISTANCE_SORT_OPTION)
            {
                propertyName = "Distance";
            }
            else if (SelectedSortOption == NAME_SORT_OPTION)
            {
                propertyName = "Name";
            }

            // Search using linq
            var propInfo = typeof(CareLocation).GetProperty(propertyName);
            Func<CareLocation, bool> expression;
            if (!string.IsNullOrEmpty(SelectedFacilityTypeOption) && SelectedFacilityTypeOption != ALL_FACILITY_TYPES)
            {
                // With no radius selected, the lifted comparison against null is false, so nothing
                // is shown.
                expression = (location) => location.Specialty == SelectedFacilityTypeOption && location.Distance <= SelectedSearchRadiusOption?.Miles;
            }
            else
            {
                expression = (locaiton) => locaiton.Distance <= SelectedSearchRadiusOption?.Miles;
            }

            // Update the results
            _careLocations.Where(expression)
                .OrderBy(location =>  propInfo.GetValue(location))
                .ForEach(location => CareLocations.Add(location));
        }

        /// <summary>
        /// Gets the lat and lon from a searched area
        /// If the lat and lon is not null or empty it will continue the search otherwise
        /// it will send an alert to the user that it could not find the location.
        /// </summary>
        private async Task ChangeSearchAreaAsync()
        {
            if (!string.IsNullOrEmpty(SearchArea))
            {
                try
                {
                    // Get the lat and lon from the string and save them for the new search
                    _currentSearchAreaPosition = (await new Geocoder().GetPositionsForAddressAsync(SearchArea)).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    await HandleExceptionAsync(ex, true);
                    return;
                }

                // A Position of (0,0) is treated as not found. That is also what FirstOrDefault
                // returns when the geocoder gives no positions.
                if (_currentSearchAreaPosition.Latitude == 0 && _currentSearchAreaPosition.Longitude == 0)
                {
                    await DialogService.DisplayAlertAsync("Not Found", $"Unable to find location {SearchArea}.", "OK");
                    return;
                }

                await GetCareLocationsAsync();
            }
        }

        /// <summary>
        /// Prompts the user to call the selected phone number
        /// </summary>
        /// <param name="selectedLocation">Selected care location</param>
        private async Task OnCallTapedAsync(CareLocation selectedLocation)
        {
            if (!string.IsNullOrWhiteSpace(selectedLocation.Phone))
            {
                // Only a run of exactly ten digits is formatted. For example 5035550100 becomes
                // (503) 555-0100. Other formats pass through unchanged.
                string phoneNumber = Regex.Replace(selectedLocation.Phone.Trim(), @"(\d{3})(\d{3})(\d{4})", "($1) $2-$3");

                if (await DialogService.DisplayAlertAsync(selectedLocation.Name, phoneNumber, "Call", "Cancel"))
                {

                    try
                    {
                        PhoneDialer.Open(phoneNumber);
                    }
                    catch (FeatureNotSupportedException)
                    {
                        await ShowError("Phone Dialer is not supported on this device");
                    }
                    catch (Exception ex)
                    {
                        await ShowError("Cannot call at this time.");
                        await HandleExceptionAsync(ex, true);
                    }

                }
            }
            else
            {
                await DialogService.DisplayAlertAsync("No Phone Number", 
                                                      $"No available phone number for {selectedLocation.Name}.", "OK");
            }
        }

        /// <summary>
        /// Starts the external map app and sets the search coordinates
        /// to the selected location
        /// </summary>
        /// <param name="selectedLocation">Selected care location</param>
        public async Task GetDirectionsAsync(CareLocation selectedLocation)
        {
            try
            {
                var location = new Location(selectedLocation.Position.Latitude, selectedLocation.Position.Longitude);
                // Map.OpenAsync uses the driving mode when it opens the directions.
                var options = new MapLaunchOptions { NavigationMode = Xamarin.Essentials.NavigationMode.Driving };

                await Xamarin.Essentials.Map.OpenAsync(location, options);
            }
            catch (FeatureNotSupportedException)
            {
                await ShowError("Directions is not supported on this device.");
            }
            catch (Exception ex)
            {
                await ShowError("Directions are not working at this time.");
                await HandleExceptionAsync(ex, true);
            }
        }

        /// <summary>
        /// Requests permissions for location on ios or android
        /// gets Geolocation with high accuracy 
        /// if no location is found an error is thrown then user is alerted
        /// </summary>
        /// <returns>Current location</returns>
        private async Task<Location> GetCurrentLocationAsync()
        {
            try
            {
                // Each platform exception below, and no location found, sends the user back and
                // returns null. Callers treat null as "leave the page".
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best));
                if (location == null)
                {
                    await ShowError("Unable to find your current location.");
                    await NavigationService.GoBackAsync();
                }
                return location;
            }
            catch (FeatureNotSupportedException)
            {
                await ShowError("Geolocation not supported on device.");
                await NavigationService.GoBackAsync();
                return null;
            }
            catch (FeatureNotEnabledException)
            {
                await ShowError("Location not enabled on device");
                await NavigationService.GoBackAsync();
                return null;
            }
            catch (PermissionException)
            {
                await ShowError("Geolocation permission not given.");
                await NavigationService.GoBackAsync();
                return null;
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, true);
                await NavigationService.GoBackAsync();
                return null;
            }
        }

        /// <summary>
        /// Checks for permissions to for geolocation
        /// This only works on android because it does not rely on the 
        /// app delegate on ios
        /// </summary>
        /// <returns>ture: success, false: user cancelled</returns>
        private async Task<bool> CheckLocationPermissionsAsync()
        {
            // This mirrors AppPermissionsService.CheckLoctionPermissinsAsync, but it also
            // navigates back on refusal.
            var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);
            var result = new Dictionary<Plugin.Permissions.Abstractions.Permission, Plugin.Permissions.Abstractions.PermissionStatus>();
            if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                bool request = await DialogService.DisplayAlertAsync("Request", "Location access required in order to access Care Locations.", "OK", "Cancel");
                if (request)
                {
                    result = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);
                    // Only an explicit Denied fails. Any other status counts as success.
                    if (result.Any(p => p.Value == Plugin.Permissions.Abstractions.PermissionStatus.Denied))
                    {
                        await NavigationService.GoBackAsync();
                        return false;
                    }
                }
                else
                {
                    await NavigationService.GoBackAsync();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds the SearchRadiusOptions
        /// </summary>
        private void AddSearchRadiusOptionsToExistingList()
        {
            SearchRadiusOptions.Add(new SearchRadiusOption { Miles = 1, DisplayName = "1 Mile" });
            SearchRadiusOptions.Add(new SearchRadiusOption { Miles = 2, DisplayName = "2 Mile" });
            SearchRadiusOptions.Add(new SearchRadiusOption { Miles = 5, DisplayName = "5 Miles" });
            SearchRadiusOptions.Add(new SearchRadiusOption { Miles = 10, DisplayName = "10 Miles" });
            SearchRadiusOptions.Add(new SearchRadiusOption { Miles = 20, DisplayName = "20 Miles" });
            SearchRadiusOptions.Add(new SearchRadiusOption { Miles = 30, DisplayName = "30 Miles" });
            SearchRadiusOptions.Add(new SearchRadiusOption { Miles = 50, DisplayName = "50 Miles" });
        }

        /// <summary>
        /// Sets the default search radius, sorting option, and facility options
        /// </summary>
        private void SetSearchRadiusSortAndFactilityOptions()
        {
            // The default radius is 10 miles, which must exist in SearchRadiusOptions.
            SelectedSearchRadiusOption = SearchRadiusOptions.First(f => f.Miles == 10);
            SelectedSortOption = DISTANCE_SORT_OPTION;
            SelectedFacilityTypeOption = ALL_FACILITY_TYPES;
        }

        /// <summary>
        /// Gets the zipcode for the current location.
        /// If no zipcode is found it will then show an alert to the user
        /// </summary>
        /// <returns></returns>
        private async Task<string> GetZipCodeAroundCurrentLocationAsync()
        {
            // Get all the Zip Codes within the area (using geocoder app)
            var addresses = await new Geocoder().GetAddressesForPositionAsync(_currentSearchAreaPosition);
            string zipCodes = GetZipCodesFromAddresses(addresses.ToList());

            //No Zip Codes found
            if (string.IsNullOrEmpty(zipCodes))
            {
                await DialogService.DisplayAlertAsync("Not Found", "Please refine your search criteria.", "OK");
            }

            return zipCodes;
        }

        /// <summary>
        /// Gets th zipcode from the found addresses
        /// This is by far the most difficult part because there zipcodes are
        /// coming in random format with no delimiters
        /// </summary>
        /// <param name="fullAddresses">list of addresses around current location</param>
        /// <returns>first zip code found</returns>
        internal static string GetZipCodesFromAddresses(List<string> fullAddresses)
        {
            // This returns a single zip code, the first address's match, in order. Within an address
            // the last match is taken, since a five-digit house number comes before the zip code. A
            // list with no matches gives an empty string.
            foreach (var fulladdress in fullAddresses)
            {
                // Geocoder addresses separate their parts with newlines and spaces.
                string[] addressPieces = fulladdress.Split('\n', ' ');

                var reg = new Regex(@"\b[0-9]{5}(?:-[0-9]{4})?\b");

                foreach (var piece in Enumerable.Reverse(addressPieces))
                {
                    if (reg.IsMatch(piece))
                    {
                        // A trailing comma may stay attached after the split, for example "97201,"
                        // becomes "97201".
                        return piece.Trim(new char[] { ',' });
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Calculates the distance from the current location in miles
        /// </summary>
        /// <param name="careLocations"></param>
        private void CalculateDistanceFromCurrentLocation(IEnumerable<CareLocation> careLocations)
        {
            var currentLocation = new Location(_currentSearchAreaPosition.Latitude, _currentSearchAreaPosition.Longitude);

            foreach (var location in careLocations)
            {
                var careLocation = new Location(location.Position.Latitude, location.Position.Longitude);
                // This is a straight line distance in miles from the search centre, not the road
                // distance.
                location.Distance = Location.CalculateDistance(currentLocation, careLocation, DistanceUnits.Miles);
            }
        }

        /// <summary>
        /// Gets all distinct facility types from the list of care locations
        /// </summary>
        private void GetFacilityOptions()
        {
            // Clear existing options 
            FacilityTypeOptions.Clear();
            // This must equal ALL_FACILITY_TYPES, or the all types filter will stop matching.
            FacilityTypeOptions.Add("All Specialty Types");

            // Get new data
            _careLocations.Select(location => location.Specialty)
                .OrderBy(location => location)
                .Distinct()
                .ForEach(location => FacilityTypeOptions.Add(location));
        }

        /// <summary>
        /// Sorts the map for the nearest locations
        /// </summary>
        private void SortMapByNearestLocations()
        {
            var closesLocation = CareLocations.FirstOrDefault();
            // The zoom radius is the distance to the first listed location, never below 0.5 miles.
            // Under the name sort this is the first by name, not the nearest.
            var closestDistance = closesLocation?.Distance > .5 ? closesLocation?.Distance : 0.5;

            var mapSpan = MapSpan.FromCenterAndRadius(_currentSearchAreaPosition,
                Distance.FromMiles(closestDistance.Value));

            //center on map
            CareLocationsMap.MoveToRegion(mapSpan);
        }
    }
}
