/*
 * Completes sign-in when navigated to and routes the user onward. Initialize obtains a token by
 * refreshing or logging in, handles the demo-account impersonation prompt and checks that the
 * token matches the server's profile settings. GetUserInfoAsync then loads the member profiles
 * into the app state service. Depending on the number of profiles and on push registration, the
 * user lands on profile selection, notifications enrollment or the home page. A missing token or a
 * failure sends them to /LoginPage, and a profile mismatch sends them to AccountVerificationPage.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using IdentityModel.OidcClient.Browser;
using Xamarin.Forms;
using Microsoft.AppCenter;
using Prism;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login
{
    public class LoginCallbackPageViewModel : ViewModelBase
    {
        private readonly IFacetsDataService _facetsDataService;
        private readonly IUserService _userService;
        private readonly IAppSettingsService _appSettingsService;
        private readonly IBrowser _Browser;
        public LoginCallbackPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, IFacetsDataService facetsDataService, IUserService userService, IAppSettingsService  appSettingsService)
            : base(navigationService, dialogService, appStateService)
        {
            _Browser = DependencyService.Get<IBrowser>();
            _facetsDataService = facetsDataService;
            _userService = userService;
            _appSettingsService = appSettingsService;
        }

        /// <summary>
        /// This override is async void and nothing awaits it, so any failure is caught below,
        /// handled, and followed by navigation to /LoginPage.
        /// </summary>
        public override async void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            try
            {
                IsBusy = true;
                // Missing parameters leave useRefreshToken false and impersonatedUser null, so a
                // plain navigation here performs a prompted login with no impersonation.
                parameters.TryGetValue("UseRefreshToken", out bool useRefreshToken);
                parameters.TryGetValue("ImpersonateUser", out string impersonatedUser);

                UserToken userToken;
                if (useRefreshToken)
                {
                    var existingToken = await _userService.GetUserTokenAsync(); //can be null from enrollment

                    //refresh will only work from valid login, use login if not
                    if(existingToken != null)
                    {
                        userToken = await _userService.RefreshUserTokenAsync();
                    }
                    else
                    {
                        userToken = await _userService.LoginAsync(promptForLogin: true, impersonatedSynevanUserId: impersonatedUser);
                    }
                }
                else
                {
                    userToken = await _userService.LoginAsync(true, impersonatedUser);
                }


                // A demo account is asked once whether to impersonate; declining saves a setting
                // and continues as the demo user. Any other sign-in is answered by the server.
                await _appSettingsService.SaveSettingAsync("IsAppRunningDemo", false);
                // The setting was just reset, so it ends true only when a demo account declines in
                // this run. A supplied impersonated user skips the question.
                if(userToken?.IsDemoAccount == true && string.IsNullOrEmpty(impersonatedUser)){
                    var message = "Do you want to impersonate someone?";
                    if(await DialogService.DisplayAlertAsync("", message, "Yes", "No"))
                    {
                        // ImpersonationPage navigates back here with the chosen id as
                        // ImpersonateUser.
                        Navigate("/NavigationPage/ImpersonationPage");
                        return;
                    }else
                    {
                        await _appSettingsService.SaveSettingAsync("IsAppRunningDemo", true);
                    }
                }
                if (userToken != null)
                {
                     
                    // On a mismatch the user goes to AccountVerificationPage, which links the
                    // account and returns here with UseRefreshToken set.
                    if (await IsTokenValidForAysProfile(userToken) == false)
                    {
                        Navigate("/NavigationPage/AccountVerificationPage");
                        return;
                    }
                    await CheckConnectivityAsync();
                    await GetUserInfoAsync();
                }
                else
                {
                    // A null token from refresh or login returns the user to the login page.
                    Navigate("/LoginPage");

                }
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
                Navigate("/LoginPage");
            }
        }

        private async Task GetUserInfoAsync()
        {
            UserInfo userInfo = null;
            try
            {
                userInfo = await _facetsDataService.GetUserInfoAsync();
            }
            catch (Exception ex)
            {
                // A failed user info load shows the try-later text and ends at the login page
                // without changing app state.
                await HandleExceptionAsync(ex, "We are unable to log you in at this time. Please try again later.\r\n\r\nIf the issue persists, please call the number on the back of your ID card for assistance.", string.Empty);
                Navigate("/LoginPage");
                return;
            }

            // The app state service is resolved from the Prism container, and the loaded info
            // replaces LoggedInUserInfo.
            var appStateService = Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IAppStateService)) as IAppStateService;
            appStateService.LoggedInUserInfo = userInfo;

            // Tags AppCenter telemetry with the user's SynevanUserID.
            AppCenter.SetUserId(userInfo.SynevanUserID);
            
            // With several profiles the user chooses one. With exactly one, its subscriber is
            // selected, or its first member when none is marked as subscriber. An empty profile
            // list makes First throw, and that ends in Initialize's catch and the login page.
            if (userInfo.MemberProfiles.Count > 1)
            {
                Navigate("/NavigationPage/ProfileSelectionPage");
            }
            else
            {
                var selectedMember = userInfo.MemberProfiles.First().MemberDetails.Where(x => x.IsSubscriber).FirstOrDefault();
                appStateService.SelectedMember = 
                    selectedMember ?? 
                    userInfo.MemberProfiles.First().MemberDetails.First();
                appStateService.SelectedProfile = userInfo.MemberProfiles.First();

                // Read with false passed as the default. It decides whether notifications
                // enrollment comes before the home page.
                var isPushNotificationsRegistered = await _appSettingsService.GetSettingAsync("IsPushNotificationsRegistered", false);

                if (isPushNotificationsRegistered == false)
                {
                    Navigate("/NotificationsEnrollmentPage");

                }else
                {
                    Navigate("/MainPage/NavigationPage/HomePage");
                }
            }
        }

        /// <summary>
        /// True only when profile settings come back and their SynevanUID equals the token's
        /// ExternalProviderUserId ignoring case, so abc123 matches ABC123. Null settings or any
        /// exception count as a mismatch.
        /// </summary>
        private async Task<bool> IsTokenValidForAysProfile(UserToken token)
        {
            try
            {
                var userProfileSettings = await _facetsDataService.GetUserProfileSettings();
                if (userProfileSettings == null)
                {
                    return false;
                }
                return string.Equals(token.ExternalProviderUserId, userProfileSettings.SynevanUID, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
