/*
 * Bootstraps the Prism application. Prism calls RegisterTypes to fill the Unity container with
 * singleton services and page-to-view-model navigation routes. OnInitialized then starts App
 * Center, loads the XAML resources and awaits SetupInitialConfigs. SetupInitialConfigs resolves
 * the settings service from that container, resets a few flags on every launch and clears the
 * stored user token when its flags are missing; its result decides whether navigation starts at
 * the welcome page or the login page. Links that open the app later go through
 * OnAppLinkRequestReceived, which passes their query string to RegistrationState, and startup
 * failures are reported to App Center's crash tracker before being rethrown.
 */
using System;
using System.Threading.Tasks;
using Prism;
using Prism.Ioc;
using Prism.Unity;
using Xamarin.Forms.Xaml;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Views;
using DORVIBEX.Web.Mobile.TORVEREL.Views.BillingAndPayments;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Login;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Shared;
using Xamarin.Forms;
using Xamarin.Essentials;
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Controls;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Coverage;
using DORVIBEX.Web.Mobile.TORVEREL.Views.ProfileSettings;
using DORVIBEX.Web.Mobile.TORVEREL.Views.PlanActivity;
using DORVIBEX.Web.Mobile.TORVEREL.Converters;
using DORVIBEX.Web.Mobile.TORVEREL.Views.HealthRecords;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Coverage;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Home;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Home;
using Newtonsoft.Json;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.BillingAndPayments;
using DORVIBEX.Web.Mobile.TORVEREL.Views.CareOptions;
using DORVIBEX.Web.Mobile.TORVEREL.Views.HelpfulLinks;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.ProfileSettings;
using DORVIBEX.Web.Mobile.TORVEREL.Views.SecureChat;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.SecureChat;
using DORVIBEX.Web.Mobile.TORVEREL.Views.MemberIdCard;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.MemberIdCard;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Notifications;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Notifications;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.CareOptions;

namespace DORVIBEX.Web.Mobile.TORVEREL
{
    public partial class App : PrismApplication
    {
        /* 
         * The Xamarin Forms XAML Previewer in Visual Studio uses System.Activator.CreateInstance.
         * This imposes a limitation in which the App class must have a default constructor. 
         * App(IPlatformInitializer initializer = null) cannot be handled by the Activator.
         */
        public App() : this(null) { }

        /// <summary>
        /// The initializer goes to the Prism base class, which uses it to register
        /// platform-specific types alongside RegisterTypes; the parameterless constructor passes
        /// null, so that step is skipped.
        /// </summary>
        public App(IPlatformInitializer initializer) : base(initializer) { }

        /// <summary>
        /// Runs after the container has been built, so every service and route from RegisterTypes
        /// can be resolved here.
        /// </summary>
        protected override async void OnInitialized()
        {
            try
            {
                // App Center is started first so that a failure anywhere later in this method can
                // still be sent through Crashes.TrackError in the catch block.
                AppCenter.Start("android=<android-app-secret>;" +
                       "ios=<ios-app-secret>;",
                       typeof(Analytics), typeof(Crashes));

                // Loads the App.xaml resources before any page is shown, so pages created by the
                // navigation below can use them.
                InitializeComponent();
                // Xamarin.Essentials only allows its file-sharing request API once this
                // experimental flag has been enabled.
                ExperimentalFeatures.Enable("ShareFileRequest_Experimental");

                // Must finish before navigating, because its result chooses the first page and it
                // clears the stored token before any page runs.
                bool isFirstTime = await SetupInitialConfigs();

                // The leading slash in the URI resets the navigation stack, so the chosen page
                // becomes the root with nothing to go back to.
                if (isFirstTime)
                    await NavigationService.NavigateAsync("/WelcomePage");
                else
                    await NavigationService.NavigateAsync("/LoginPage");
            }
            catch (Exception e)
            {
                // The error is recorded with App Center first, then rethrown so startup does not
                // continue past the failure.
                Crashes.TrackError(e);
                throw e;
            }
        }

        /// <summary>
        /// Prism calls this while it builds the container, before OnInitialized. Unless a key is
        /// given, each route's key is the page type name, which is the string that NavigateAsync
        /// URIs use, for example "/LoginPage".
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // View models only resolve these services later, when Prism creates them during
            // navigation.
            RegisterServices(containerRegistry);

            containerRegistry.RegisterForNavigation<WelcomePage, WelcomePageViewModel>();
            containerRegistry.RegisterForNavigation<MemberVerificationPage, MemberVerificationPageViewModel>();
            containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
            containerRegistry.RegisterForNavigation<ImpersonationPage, ImpersonationPageViewModel>();
            containerRegistry.RegisterForNavigation<AccountVerificationPage, AccountVerificationPageViewModel>();
            containerRegistry.RegisterForNavigation<LoginCallbackPage, LoginCallbackPageViewModel>();
            containerRegistry.RegisterForNavigation<ProfileSelectionPage, ProfileSelectionPageViewModel>();
            containerRegistry.RegisterForNavigation<InsuranceCardsPage, InsuranceCardsPageViewModel>();
            containerRegistry.RegisterForNavigation<InsuranceCardViewerPage, InsuranceCardViewerPageViewModel>();
            containerRegistry.RegisterForNavigation<SecureChatPage, SecureChatPageViewModel>();
            // Registered under the key "NavigationPage", so any navigation URI segment with that
            // name creates this page type rather than the stock Xamarin.Forms NavigationPage.
            containerRegistry.RegisterForNavigation<ShadowNavigationPage>("NavigationPage");

            containerRegistry.RegisterForNavigation<HomePage, HomePageViewModel>();
            containerRegistry.RegisterForNavigation<MainPage, MainPageViewModel>();
            containerRegistry.RegisterForNavigation<MyProfileSettingsPage, MyProfileSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<MemberIdCardPage, MemberIdCardPageViewModel>();
            containerRegistry.RegisterForNavigation<NotificationsEnrollmentPage, NotificationsEnrollmentPageViewModel>();
            containerRegistry.RegisterForNavigation<PushNotificationsSettingsPage, PushNotificationsSettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<BillingAndPaymentsHomePage, BillingAndPaymentsHomePageViewModel>();
            containerRegistry.RegisterForNavigation<PlanActivityHomePage, PlanActivityHomePageViewModel>();
            containerRegistry.RegisterForNavigation<MyClaimsPage, MyClaimsPageViewModel>();
            containerRegistry.RegisterForNavigation<ClaimsDetailPage, ClaimsDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<ReferralsPage, ReferralsPageViewModel>();
            containerRegistry.RegisterForNavigation<ChangePcpPage, ChangePcpPageViewModel>();
            containerRegistry.RegisterForNavigation<MemberAddressPage, MemberAddressPageViewModel>();
            containerRegistry.RegisterForNavigation<MyPriorAuthsPage, MyPriorAuthsPageViewModel>();
            containerRegistry.RegisterForNavigation<PriorAuthDetailsPage, PriorAuthDetailsPageViewModel>();
            containerRegistry.RegisterForNavigation<MedicalCopaysPage, MedicalCopaysPageViewModel>();
            containerRegistry.RegisterForNavigation<CoverageHomePage, CoverageHomePageViewModel>();
            containerRegistry.RegisterForNavigation<CareLocationsPage, CareLocationsPageViewModel>();
            containerRegistry.RegisterForNavigation<CareOptionsHomePage, CareOptionsHomePageViewModel>();
            containerRegistry.RegisterForNavigation<PharmacyCopaysPage, PharmacyCopaysPageViewModel>();
            containerRegistry.RegisterForNavigation<HealthRecordsPage, HealthRecordsPageViewModel>();
            containerRegistry.RegisterForNavigation<MedicationsPage, MedicationsPageViewModel>();
            containerRegistry.RegisterForNavigation<VitalsPage, VitalsPageViewModel>();
            containerRegistry.RegisterForNavigation<AllergensPage, AllergensPageViewModel>();
            containerRegistry.RegisterForNavigation<ImmunizationsPage, ImmunizationsPageViewModel>();
            containerRegistry.RegisterForNavigation<TestResultsPage, TestResultsPageViewModel>();
            containerRegistry.RegisterForNavigation<ProblemsPage, ProblemsPageViewModel>();
            containerRegistry.RegisterForNavigation<WebViewPage, WebViewPageViewModel>();
            containerRegistry.RegisterForNavigation<PdfViewerPage, PdfViewerPageViewModel>();
            containerRegistry.RegisterForNavigation<MemberContactInfoPage, MemberContactInfoPageViewModel>();
            containerRegistry.RegisterForNavigation<MemberCommunicationPreferencesPage, MemberCommunicationPreferencesPageViewModel>();
            containerRegistry.RegisterForNavigation<InvoicesPage, InvoicesPageViewModel>();
            containerRegistry.RegisterForNavigation<ContactUsPage, ContactUsPageViewModel>();
            containerRegistry.RegisterForNavigation<SettingsPage, SettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<AppInfoPage, AppInfoPageViewModel>();
            containerRegistry.RegisterForNavigation<LogoutWarningPage, LogoutWarningPageViewModel>();
            containerRegistry.RegisterForNavigation<CopayPage, CopayPageViewModel>();
            containerRegistry.RegisterForNavigation<HelpfulLinksPage, HelpfulLinksPageViewModel>();
            containerRegistry.RegisterForNavigation<HealthRecordsAuthorizationPage, HealthRecordsAuthorizationPageViewModel>();
            // These four pages are registered without a view model type.
            containerRegistry.RegisterForNavigation<AccessibilityPage>();
            containerRegistry.RegisterForNavigation<DisclaimerPage>();
            containerRegistry.RegisterForNavigation<PrivacyLinkPage>();
            containerRegistry.RegisterForNavigation<RulesOfUsePage>();
        }

        /// <summary>
        /// register injectable services whether transient or singletons
        /// </summary>
        private void RegisterServices(IContainerRegistry containerRegistrey)
        {
            // Each service is a singleton. The container builds one instance on its first resolve
            // and hands that same instance to every later consumer, so any state it holds lasts as
            // long as the container.
            containerRegistrey.RegisterSingleton<IAppStateService, AppStateService>();
            containerRegistrey.RegisterSingleton<IAppSettingsService, AppSettingsService>();
            containerRegistrey.RegisterSingleton<IUserService, UserService>();
            // The concrete class is registered as its own type, so consumers must ask for
            // ExtendedHttpClient itself, not an interface.
            containerRegistrey.RegisterSingleton<ExtendedHttpClient, ExtendedHttpClient>();
            containerRegistrey.RegisterSingleton<IFacetsDataService, FacetsDataService>();
            containerRegistrey.RegisterSingleton<IFileService, FileService>();
            containerRegistrey.RegisterSingleton<IShareService, ShareService>();
            containerRegistrey.RegisterSingleton<IPdfViewerService, PdfViewerService>();
            containerRegistrey.RegisterSingleton<IInsuranceCardService, InsuranceCardService>();
            containerRegistrey.RegisterSingleton<IEmailService, EmailService>();
            containerRegistrey.RegisterSingleton<IFingerprintAuthService, FingerprintAuthService>();
            containerRegistrey.RegisterSingleton<IWebViewService, WebViewService>();
            containerRegistrey.RegisterSingleton<IArDataService, ArDataService>();
            containerRegistrey.RegisterSingleton<IHealthRecordService, HealthRecordService>();
            containerRegistrey.RegisterSingleton<ICrystalReportsDataService, CrystalReportsDataService>();
            containerRegistrey.RegisterSingleton<IStringFormatService, StringFormatService>();
            containerRegistrey.RegisterSingleton<INotificationsService, NotificationsService>();
            containerRegistrey.RegisterSingleton<ITorverelService, TorverelService>();
            containerRegistrey.RegisterSingleton<IAppPermissionsService, AppPermissionsService>();
            containerRegistrey.RegisterSingleton<IFeaturesService, FeaturesService>();
            containerRegistrey.RegisterSingleton<IFeaturesManager, FeaturesManager>();
            containerRegistrey.RegisterSingleton<IFeaturesSessionManager, InMemorySessionManager>();
            containerRegistrey.RegisterSingleton<ISsoService, SsoService>();
            containerRegistrey.RegisterSingleton<IEpmpService, EpmpService>();
        }

        /// <summary>
        /// method to run some initial configurations and return weather first run or not
        /// </summary>
        private async Task<bool> SetupInitialConfigs()
        {
            // Resolved from the container by hand because this runs inside OnInitialized rather
            // than through constructor injection.
            IAppSettingsService appSettingsService = Current.Container.Resolve(typeof(IAppSettingsService)) as IAppSettingsService;
            // These two settings are written on every launch, whether or not this is a first run.
            await appSettingsService.SaveSettingAsync("IsBiometricDialogShown", true);
            await appSettingsService.SaveSettingAsync("IsAppRunningDemo", false);

            // The presence check reads Application.Properties, while the flag is written through
            // the settings service; the token removal below runs whenever the key is missing from
            // Properties.
            if (!Current.Properties.ContainsKey("IsTokenRemoved"))
            {
                // The token is read first so that Remove is called only when a non-blank token is
                // actually stored.
                if (!string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("UserToken")))
                    SecureStorage.Remove("UserToken");

                await appSettingsService.SaveSettingAsync("IsTokenRemoved", true);
            }

            // A missing IsAppFirstRun key in Application.Properties is what marks a first run, and
            // this branch is the only path that returns true.
            if (!Current.Properties.ContainsKey("IsAppFirstRun"))
            {
                await appSettingsService.SaveSettingAsync("IsAppFirstRun", false);
                // On a first run, biometric sign-in starts out enabled.
                await appSettingsService.SaveSettingAsync("IsBiometricAuthEnabled", true);

                // The token is checked again here, so a first run always ends with no stored
                // UserToken, even when the IsTokenRemoved block above was skipped because its key
                // already existed.
                if (!string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("UserToken")))
                    SecureStorage.Remove("UserToken");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Xamarin.Forms calls this when the app is opened through a link.
        /// </summary>
        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            // The base class handles the link in its default way before the query is inspected.
            base.OnAppLinkRequestReceived(uri);

            // The null-conditional operator also covers a null uri. Uri.Query keeps its leading
            // '?', so a link ending in ?u=abc passes the whole string "?u=abc" on.
            if (!string.IsNullOrWhiteSpace(uri?.Query))
            {
                // Any return value from this Try-style call is discarded, so nothing here reacts
                // to a query that it does not accept.
                RegistrationState.TrySetRegisterUsername(uri.Query);
            }
        }
    }
}
