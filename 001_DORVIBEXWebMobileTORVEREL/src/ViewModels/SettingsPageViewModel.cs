/*
 * Edits and stores the API base URL setting and exposes app and device details for display or
 * copying. OnAppearing loads the value stored under the "ApiBaseUrl" key, and SaveCommand writes
 * ApiUrlBase back under the same key through the app settings service. CopyAppInfoCommand puts a
 * multi-line summary of app and device details on the clipboard, and CancelModalCommand replaces
 * the navigation stack with the login page.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Text;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Essentials;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class SettingsPageViewModel : ViewModelBase
    {
        #region Services

        private IAppSettingsService _appSettingsService;
        private string _apiUrlBase;

        #endregion

        #region Constructor

        public SettingsPageViewModel(INavigationService navigationService
            , IPageDialogService dialogService
            , IAppStateService appStateService
            , IAppSettingsService appSettingsService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Settings";

            _appSettingsService = appSettingsService;

            SaveCommand = new DelegateCommand(ExecuteSaveCommand);
            CopyAppInfoCommand = new DelegateCommand(ExecuteCopyAppInfoCommand);

            CancelModalCommand = new DelegateCommand(ExecuteCancelModalCommand);
        }

        #endregion

        #region Properties

        public string ApiUrlBase
        {
            get { return _apiUrlBase; }
            set { SetProperty(ref _apiUrlBase, value); }
        }

        /// <summary>
        /// These read AppInfo on every get, so they need no backing fields or change notification.
        /// </summary>
        public string AppName => AppInfo.Name;
        public string PackageName => AppInfo.PackageName;
        public string Version => AppInfo.VersionString;
        public string Build => AppInfo.BuildString;

        #endregion

        #region Commands

        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CopyAppInfoCommand { get; }
        public DelegateCommand CancelModalCommand { get; }

        private async void ExecuteSaveCommand()
        {
            try
            {
                IsBusy = true;
                IsDoneLoading = false;

                // The key must match the one read in LoadSettingsAsync, or a saved value is never
                // loaded back. The value is passed on exactly as entered, with no checks here.
                await _appSettingsService.SaveSettingAsync("ApiBaseUrl", ApiUrlBase);

                await DialogService.DisplayAlertAsync("Success"
                            , "Saved"
                            , "OK");


                IsDoneLoading = true;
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

        private async void ExecuteCopyAppInfoCommand()
        {
            StringBuilder builder = new StringBuilder();

            // The text starts with an empty line, followed by one "Label: value" line per detail,
            // each ending in a line break.
            builder.AppendLine();
            builder.AppendFormat("App Version: {0}", AppInfo.VersionString).AppendLine();
            builder.AppendFormat("Device Type: {0}", DeviceInfo.DeviceType).AppendLine();
            builder.AppendFormat("Device Platform: {0}, {1}", DeviceInfo.Idiom, DeviceInfo.Platform).AppendLine();
            builder.AppendFormat("Device Name: {0}", DeviceInfo.Name).AppendLine();
            builder.AppendFormat("Device Manufacturer: {0}", DeviceInfo.Manufacturer).AppendLine();
            builder.AppendFormat("Device Model: {0}", DeviceInfo.Model).AppendLine();
            builder.AppendFormat("Device Version: {0}", DeviceInfo.VersionString).AppendLine();
            builder.AppendFormat("Device Type: {0}", DeviceInfo.DeviceType).AppendLine();

            await Clipboard.SetTextAsync(builder.ToString());
        }

        private async Task LoadSettingsAsync()
        {
            try
            {
                IsBusy = true;
                IsDoneLoading = false;

                // The key matches the one SaveCommand writes; the URL given with it is handed to
                // the settings service as the fallback value.
                ApiUrlBase = await _appSettingsService.GetSettingAsync("ApiBaseUrl", "https://api-public.healthplan.example/");

                IsDoneLoading = true;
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

        private async void ExecuteCancelModalCommand()
        {
            // The leading slash makes this an absolute navigation that resets the stack to the
            // login page; the call is not awaited.
            NavigationService.NavigateAsync("/LoginPage");
        }

        #endregion

        public override async void OnAppearing()
        {
            // Settings are reloaded every time the page appears, so an edit that was not saved is
            // replaced by the stored value.
            await LoadSettingsAsync();
        }
    }
}
