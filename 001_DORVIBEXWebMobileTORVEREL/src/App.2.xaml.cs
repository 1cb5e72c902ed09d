using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Prism;
using Prism.Ioc;
using Prism.Unity;
using System;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.CareOptions;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Coverage;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Home;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.MemberIdCard;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Notifications;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.ProfileSettings;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.SecureChat;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.WellnessPrograms;
using DORVIBEX.Web.Mobile.TORVEREL.Views;
using DORVIBEX.Web.Mobile.TORVEREL.Views.BillingAndPayments;
using DORVIBEX.Web.Mobile.TORVEREL.Views.CareOptions;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Coverage;
using DORVIBEX.Web.Mobile.TORVEREL.Views.HealthRecords;
using DORVIBEX.Web.Mobile.TORVEREL.Views.HelpfulLinks;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Home;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Login;
using DORVIBEX.Web.Mobile.TORVEREL.Views.MemberIdCard;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Notifications;
using DORVIBEX.Web.Mobile.TORVEREL.Views.PlanActivity;
using DORVIBEX.Web.Mobile.TORVEREL.Views.ProfileSettings;
using DORVIBEX.Web.Mobile.TORVEREL.Views.SecureChat;
using DORVIBEX.Web.Mobile.TORVEREL.Views.Shared;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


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
		/// Platform heads pass their initializer here; base construction runs RegisterTypes and
		/// then OnInitialized.
		/// </summary>
		public App(IPlatformInitializer initializer) : base(initializer) { }

		/// <summary>
		/// async void: exceptions cannot be awaited by the caller, so the catch below is where
		/// startup failures get reported.
		/// </summary>
		protected override async void OnInitialized()
		{
			try
			{
				// Started first so that failures in the later startup steps are recorded by
				// Crashes.
				AppCenter.Start("android=<android-app-secret>;" +
					"ios=<ios-app-secret>;",
					typeof(Analytics), typeof(Crashes));

				InitializeComponent();
				// Enable this before any share-file call; otherwise Xamarin.Forms throws for the
				// experimental feature.
				ExperimentalFeatures.Enable("ShareFileRequest_Experimental");

				// The saved token is cleared before either start page can use it.
				bool isFirstTime = await SetupInitialConfigs();

				// The leading "/" resets the navigation stack, so back cannot return to an earlier
				// page.
				if (isFirstTime)
					await NavigationService.NavigateAsync("/WelcomePage");
				else
					await NavigationService.NavigateAsync("/LoginPage");
			}
			catch (Exception e)
			{
				// Recorded before the rethrow, because the rethrow from async void may end the
				// process.
				Crashes.TrackError(e);
				throw e;
			}
		}

		protected override void RegisterTypes(IContainerRegistry containerRegistry)
		{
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
			// Navigation URIs that use "NavigationPage" get ShadowNavigationPage, which has the
			// bar styling defined in App.xaml.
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
            // Every service lives for the whole run as a single shared instance.
            containerRegistrey.RegisterSingleton<IAppStateService, AppStateService>();
            containerRegistrey.RegisterSingleton<IAppSettingsService, AppSettingsService>();
            containerRegistrey.RegisterSingleton<IUserService, UserService>();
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
			// Taken from the container that RegisterTypes filled; if it is not registered, the
			// 'as' cast gives null and SaveSettingAsync throws.
			IAppSettingsService appSettingsService = Current.Container.Resolve(typeof(IAppSettingsService)) as IAppSettingsService;
			await appSettingsService.SaveSettingAsync("IsBiometricDialogShown", true);
			await appSettingsService.SaveSettingAsync("IsAppRunningDemo", false);

			// Runs once per install, as long as the setting persists in Application.Properties.
			if (!Current.Properties.ContainsKey("IsTokenRemoved"))
			{
				if (!string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("UserToken")))
					SecureStorage.Remove("UserToken");

				await appSettingsService.SaveSettingAsync("IsTokenRemoved", true);
			}

			// Only the presence of the key matters here, not its stored value.
			if (!Current.Properties.ContainsKey("IsAppFirstRun"))
			{
				await appSettingsService.SaveSettingAsync("IsAppFirstRun", false);
				await appSettingsService.SaveSettingAsync("IsBiometricAuthEnabled", true);

				// Clears any leftover token on first run, whatever happened in the IsTokenRemoved
				// step.
				if (!string.IsNullOrWhiteSpace(await SecureStorage.GetAsync("UserToken")))
					SecureStorage.Remove("UserToken");

				// True only on the launch that first writes IsAppFirstRun.
				return true;
			}

			return false;
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            base.OnAppLinkRequestReceived(uri);

            // Does nothing for a null uri or an empty query; otherwise the raw query, including
            // "?", is passed on.
            if (!string.IsNullOrWhiteSpace(uri?.Query))
            {
                RegistrationState.TrySetRegisterUsername(uri.Query);
            }
        }
    }
}
