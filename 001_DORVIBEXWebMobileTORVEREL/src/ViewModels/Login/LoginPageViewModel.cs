/*
 * Runs the login screen. On Initialize, a stored user token unlocks biometric sign-in: iOS tries
 * face scan before fingerprint, Android checks fingerprint only, and the matching button is shown.
 * The check can also start the prompt straight away. A passed biometric check and the manual login
 * command both go through NavigateToLoginCallback, which opens LoginCallbackPage with a
 * UseRefreshToken flag: true for biometric, false for manual. The other commands open the
 * registration, insurance card, settings, helpful links and contact pages, or ask before dialing a
 * phone number or launching an external app. Most user actions also record an App Center Analytics
 * event.
 */
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Login;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login
{
    public class LoginPageViewModel : ViewModelBase
    {
        private readonly IFaceScanAuthService _faceScanAuthService;
        private readonly IFingerprintAuthService _fingerprintAuthService;
        private readonly IUserService _userService;
        private readonly IInsuranceCardService _insuranceCardService;
        private readonly IAppSettingsService _appSettingService;
        private readonly IPdfViewerService _pdfService;
        private readonly IFacetsDataService _facetsDataService;

        public LoginPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            IUserService userService,
            IInsuranceCardService insuranceCardService,
            IFingerprintAuthService fingerprintAuthService,
            IAppSettingsService appSettingsService,
            IPdfViewerService pdfService,
            IFacetsDataService facetsDataService)
         : base(navigationService, dialogService, appStateService)
        {
            // The face scan service is taken from the Xamarin.Forms DependencyService and not from
            // the constructor, so it comes from that service's registrations. Every other service
            // here is injected by the container.
            _faceScanAuthService = DependencyService.Get<IFaceScanAuthService>();
            _fingerprintAuthService = fingerprintAuthService;
            _userService = userService;
            _insuranceCardService = insuranceCardService;
            _appSettingService = appSettingsService;
            _pdfService = pdfService;
            _facetsDataService = facetsDataService;

            NavigateToAuthCommand = new DelegateCommand(ExecuteLoginCommand);
            FingerPrintAuthCommand = new Command(FingerPrintAuthAsync);
            FaceIdAuthCommand = new Command(FaceIdAuthAsync);
            RegisterSynevanIdCommand = new DelegateCommand(NavigateToRegistration);
            ViewInsuranceCardCommand = new DelegateCommand(ExecuteViewInsuranceCardCommand);
            ViewSettingsPageCommand = new DelegateCommand(ExecuteViewSettingsPageCommand);
            CallAdviceNurseCommand = new DelegateCommand(ShowAdviceNurseCallDialog);
            OpenNowClinicAppCommand = new DelegateCommand(OpenNowClinicApp);
            ShowHelpfulLinksCommand = new DelegateCommand(ExecuteShowHelpfulLinksCommand);
            ShowContactUsCommand = new DelegateCommand(ExecuteShowContactUsCommand);
        }

        /// <summary>
        /// Shows the fingerprint button. Initialize sets it only when a token exists, the biometric
        /// setting is on, and the device reports an enrolled fingerprint scanner.
        /// </summary>
        private bool _hasFingerScanner;
        public bool HasFingerScanner
        {
            get { return this._hasFingerScanner; }
            set { this.SetProperty(ref this._hasFingerScanner, value); }
        }

        /// <summary>
        /// Shows the face scan button. Only the iOS branch of Initialize sets it, and only when a
        /// face scanner is enrolled and biometrics are enabled.
        /// </summary>
        private bool _hasFaceScanner;
        public bool HasFaceScanner
        {
            get { return this._hasFaceScanner; }
            set { this.SetProperty(ref this._hasFaceScanner, value); }
        }

        private bool _hasInsuranceCards;
        public bool HasInsuranceCards
        {
            get { return this._hasInsuranceCards; }
            set { this.SetProperty(ref this._hasInsuranceCards, value); }
        }


        public bool ShowSettings { get; }

        public bool ShowFeedback { get; }

        public DelegateCommand NavigateToAuthCommand { get; }

        public Command FingerPrintAuthCommand { get; }

        public Command FaceIdAuthCommand { get; }

        public DelegateCommand ViewInsuranceCardCommand { get; }

        public DelegateCommand RegisterSynevanIdCommand { get; }

        public DelegateCommand ViewSettingsPageCommand { get; }

        public DelegateCommand CallAdviceNurseCommand { get; }

        public DelegateCommand OpenNowClinicAppCommand { get; }

        public DelegateCommand ShowHelpfulLinksCommand { get; }

        public DelegateCommand ShowContactUsCommand { get; }

        /// <summary>
        /// Because this is async void, any exception from the service calls is caught here and
        /// passed to HandleExceptionAsync. If one is thrown, neither HasInsuranceCards nor
        /// base.Initialize runs.
        /// </summary>
        public override async void Initialize(INavigationParameters parameters)
        {
            try
            {
                // Biometric sign-in is offered only when a user token is already stored, since the
                // biometric paths call NavigateToLoginCallback with UseRefreshToken true.
                bool isRefreshTokenAvailable = (await _userService.GetUserTokenAsync()) != null;
                if (isRefreshTokenAvailable)
                {
                    // Both settings default to false when they have never been saved. isEnabled
                    // decides whether a biometric button appears, and showBioAuth decides whether
                    // the prompt also starts without a tap.
                    bool isEnabled = await _appSettingService.GetSettingAsync<bool>("IsBiometricAuthEnabled", false);
                    var showBioAuth = await _appSettingService.GetSettingAsync<bool>("IsBiometricDialogShown", false);

                    // On iOS the fingerprint branch is reached only when the face condition fails.
                    // For example, a device with enrolled face scan and isEnabled true sets
                    // HasFaceScanner alone, and HasFingerScanner stays false.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (_faceScanAuthService.HasFaceScannerAndEnrolled() && isEnabled)
                        {
                            HasFaceScanner = true;
                            if(showBioAuth)
                                FaceIdAuthAsync();
                        }
                        else if (await _fingerprintAuthService.HasFingerprintScannerAndEnrolledAsync() && isEnabled)
                        {
                            HasFingerScanner = true;
                            if(showBioAuth)
                                FingerPrintAuthAsync();
                        }
                    }
                    else if (Device.RuntimePlatform == Device.Android)
                    {
                        if (await _fingerprintAuthService.HasFingerprintScannerAndEnrolledAsync() && isEnabled)
                        {
                            HasFingerScanner = true;
                            if(showBioAuth)
                                FingerPrintAuthAsync();
                        }
                    }
                    // Resetting the flag means the automatic prompt fires only on an Initialize
                    // that reads it as true. Later visits still show the button but wait for a
                    // tap.
                    _appSettingService.SaveSettingAsync<bool>("IsBiometricDialogShown", false);
                }

                // This runs whether or not a token exists, so the insurance card option is decided
                // apart from the biometric logic.
                HasInsuranceCards = _insuranceCardService.HasInsuranceCards();
                base.Initialize(parameters);
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
        }

        /// <summary>
        /// Passes false for UseRefreshToken, while both biometric handlers rely on the default of
        /// true.
        /// </summary>
        async void ExecuteLoginCommand()
        {
            NavigateToLoginCallback(useRefreshToken: false);
        }

        async void NavigateToRegistration()
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add(NavigationParameterConstants.PrepopulateData, false);
            // The leading slash makes this an absolute Prism navigation, which replaces the
            // current navigation stack.
            Navigate("/NavigationPage/MemberVerificationPage", parameters);
        }

        /// <summary>
        /// A passed scan records the event and opens the login callback. A failed scan records the
        /// event under the key "Failed" (value "False") and leaves the user on this page.
        /// </summary>
        async void FingerPrintAuthAsync()
        {
            try
            {
                var result = await _fingerprintAuthService.AuthenticateFingerAsync();

                if (result.Passed)
                {
                    Analytics.TrackEvent("Touch Id used", new Dictionary<string, string> { { "Passed", result.Passed.ToString() } });
                    NavigateToLoginCallback();
                    return;
                }
                Analytics.TrackEvent("Touch Id used", new Dictionary<string, string> { { "Failed", result.Passed.ToString() } });
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
        }

        /// <summary>
        /// Works the same way as FingerPrintAuthAsync, using the face scan service and the "Face Id
        /// used" event.
        /// </summary>
        async void FaceIdAuthAsync()
        {
            try
            {
                var result = await _faceScanAuthService.AuthenticateFaceAsync();
                if (result.Passed)
                {
                    Analytics.TrackEvent("Face Id used", new Dictionary<string, string> { { "Passed", result.Passed.ToString() } });
                    NavigateToLoginCallback();
                    return;
                }
                Analytics.TrackEvent("Face Id used", new Dictionary<string, string> { { "Failed", result.Passed.ToString() } });
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);

            }
        }

        void ExecuteViewInsuranceCardCommand()
        {
            Analytics.TrackEvent("View Insurance Card From Login");
            // The absolute path rebuilds the stack as NavigationPage, then LoginPage, then
            // InsuranceCardsPage, so going back from the cards lands on the login page.
            Navigate("/NavigationPage/LoginPage/InsuranceCardsPage");
        }

        void ExecuteViewSettingsPageCommand()
        {
            Navigate("/NavigationPage/LoginPage/SettingsPage");
        }

        /// <summary>
        /// Every caller lands on LoginCallbackPage through this method. Only ExecuteLoginCommand
        /// overrides the default of true.
        /// </summary>
        void NavigateToLoginCallback(bool useRefreshToken = true)
        {
            var parameters = new NavigationParameters();
            parameters.Add("UseRefreshToken", useRefreshToken);
            Navigate("/LoginCallbackPage", parameters);

        }

        async void ShowAdviceNurseCallDialog()
        {
            Analytics.TrackEvent("Advice nurse clicked on login");

            // DisplayAlertAsync returns true when the accept button ("Call") is tapped.
            var call = await DialogService.DisplayAlertAsync("Advice Nurse", "1-800-555-0199", "Call", "Cancel");

            if (call)
            {
                try
                {
                    // FeatureNotSupportedException gets a message about device support. Any other
                    // failure shows a generic message and is also passed to HandleExceptionAsync.
                    PhoneDialer.Open("1-800-555-0199");
                }
                catch (FeatureNotSupportedException ex)
                {
                    await ShowError("Phone Dialer is not supported on this device");
                }
                catch (Exception ex)
                {
                    await ShowError("Cannot call at this time.");
                    await HandleExceptionAsync(ex);
                }
            }
        }

        async void OpenNowClinicApp()
        {
            Analytics.TrackEvent("NowClinic clicked on login");

            var openNowClinicApp = await DialogService.DisplayAlertAsync("NowClinic", "Open the NowClinic application?", "OK", "Cancel");

            // The external app is launched only after the user taps OK, and the key string is
            // handed to the platform's IOpenAppService.
            if (openNowClinicApp)
                DependencyService.Get<IOpenAppService>().OpenExternalApp("NOWCLINIC");
        }

        void ExecuteShowHelpfulLinksCommand()
        {
            var parameters = new NavigationParameters();
            // ReferrerPage tells the target page that it was opened from LoginPage. Unlike the
            // other navigations here, the path has no leading slash.
            parameters.Add("ReferrerPage", nameof(LoginPage));

            Analytics.TrackEvent("Helpful links clicked on login");
            Navigate(nameof(NavigationPage) + "/" + nameof(HelpfulLinksPage), parameters, true);
        }

        /// <summary>
        /// Follows the same pattern as ExecuteShowHelpfulLinksCommand, but targets ContactUsPage.
        /// </summary>
        private void ExecuteShowContactUsCommand()
        {
            var parameters = new NavigationParameters();
            parameters.Add("ReferrerPage", nameof(LoginPage));

            Analytics.TrackEvent("Contact us clicked on login");

            Navigate(nameof(NavigationPage) + "/" + nameof(ContactUsPage), parameters, true);
        }

    }
}
