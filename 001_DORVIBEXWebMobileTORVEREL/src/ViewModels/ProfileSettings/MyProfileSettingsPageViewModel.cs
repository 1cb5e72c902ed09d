/*
 * Builds the grouped profile and settings menu and handles taps on it. MenuItems is rebuilt from
 * feature flags and app state each time it is read. A tap is dispatched on the item's MenuAction:
 * run a custom action, navigate to a page, or open a browser. Browser items build their single
 * sign-on link only when tapped, using a fresh user token and the selected member's details.
 * Logout clears the feature session before resetting navigation to the login page.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Essentials;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.ProfileSettings
{
    public class MyProfileSettingsPageViewModel : ViewModelBase
    {
        public MyProfileSettingsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, IFeaturesManager featuresManager, IFeaturesSessionManager featuresSessionManager, ISsoService ssoService, IUserService userService)
                : base(navigationService, dialogService, appStateService)
        {
            Title = "Profile & Settings";
            _appStateService = appStateService;
            _featuresManager = featuresManager;
            _featuresSessionManager = featuresSessionManager;
            _ssoService = ssoService;
            _userService = userService;

            MenuItemSelectedCommand = new DelegateCommand<MenuItem>(MenuItemSelected);
            LogoutCommand = new DelegateCommand(ExecuteLogoutCommand);

        }




        private readonly IAppStateService _appStateService;
        private readonly IFeaturesManager _featuresManager;
        private readonly IFeaturesSessionManager _featuresSessionManager;
        private readonly ISsoService _ssoService;
        private readonly IUserService _userService;

        public DelegateCommand LogoutCommand { get; }
        public DelegateCommand<MenuItem> MenuItemSelectedCommand { get; }
        /// <summary>
        /// Expression-bodied, so each read returns a new collection built from current state; the
        /// collection is never updated in place.
        /// </summary>
        public ObservableCollection<MenuItemCollection> MenuItems => GetProfileMenuItems();

        public async void ExecuteLogoutCommand()
        {
            await _featuresSessionManager.ClearAsync();
            // A leading slash makes Prism navigation absolute, replacing the navigation stack with
            // the login page.
            Navigate("/LoginPage");
        }

        private async void MenuItemSelected(MenuItem item)
        {
            // Items without a PageName are reported under "Settings UI".
            Analytics.TrackEvent("Profile setting item clicked", new Dictionary<string, string> { { "Page", item.PageName ?? "Settings UI" } });

            // A MenuAction that matches none of the cases does nothing beyond the analytics event.
            switch (item.MenuAction)
            {
                case MenuItemAction.CustomAction:
                    item.Action();
                    break;
                case MenuItemAction.NavigateToPage:
                    Navigate(item.PageName);
                    break;
                case MenuItemAction.OpenBrowser:
                    var browserOptions = new BrowserLaunchOptions
                    {
                        LaunchMode = BrowserLaunchMode.SystemPreferred,
                        TitleMode = BrowserTitleMode.Show,
                        PreferredControlColor = AppConstants.Colors.Toolbar,
                        PreferredToolbarColor = AppConstants.Colors.Toolbar,
                    };
                    try
                    {
                        // ExternalLink runs only at tap time, so the token and SSO URL are always
                        // current. Failures from building the link or opening the browser both go
                        // to HandleExceptionAsync.
                        var link = await item.ExternalLink();
                        await Browser.OpenAsync(link, browserOptions);
                    }
                    catch (System.Exception ex)
                    {
                        await HandleExceptionAsync(ex);
                    }
                    break;
            }
        }

        private ObservableCollection<MenuItemCollection> GetProfileMenuItems()
        {
            //MyProfile submenu
            var alertsMenuItem = new MenuItemCollection("ALERTS")
            {
                IsVisible = false
            };

            var profileMenuItem = new MenuItemCollection("PROFILE");

            var communicationMenuItem = new MenuItemCollection("COMMUNICATION & NOTIFICATIONS");


            // "App settings" overrides its page navigation with a custom action that opens the OS
            // settings screen for this app.
            var settingsMenuItem = new MenuItemCollection("SECURITY & SETTINGS")
            {
                new MenuItem("Health records", "HealthRecordsAuthorizationPage"),
                new MenuItem("App settings", "AppInfoPage")
                {
                    MenuAction = MenuItemAction.CustomAction,
                    Action = () => AppInfo.ShowSettingsUI(),
                },
            };


            // With the feature flag on but EpmpEnabled not true, the menu gets neither the EPMP
            // links nor the older edit pages; profile then holds only the optional switch item.
            if (_featuresManager.GetFeatures().Epmp)
            {
                if (_appStateService.EpmpEnabled == true)
                {
                    // Each badge counts the alerts whose Type appears, ignoring case, in that
                    // group's mapping list. The count is shown as text, so a group with no
                    // matching alerts shows "0".
                    var alertsCount = _appStateService.EpmpAlerts.Count(c => AppConstants.Sso.Epmp.AlertTypeMappings.ContactInformation.Contains(c.Type, System.StringComparer.OrdinalIgnoreCase));
                    var notificationsCount = _appStateService.EpmpAlerts.Count(c => AppConstants.Sso.Epmp.AlertTypeMappings.CommunicationPreferences.Contains(c.Type, System.StringComparer.OrdinalIgnoreCase));
                    profileMenuItem.Add(new MenuItem("Contact Information", "EpmpPage")
                    {
                        MenuAction = MenuItemAction.OpenBrowser,
                        ExternalLink = async () => await _ssoService.GetSsoUrl("uhc.torverel.epmp", await GetEpmpData("contact")),
                        Badge = alertsCount.ToString()
                    });

                    communicationMenuItem.Add(new MenuItem("Communication Preferences", "EpmpPage")
                    {
                        MenuAction = MenuItemAction.OpenBrowser,
                        ExternalLink = async () => await _ssoService.GetSsoUrl("uhc.torverel.epmp", await GetEpmpData("preferences")),
                        Badge = notificationsCount.ToString()
                    });



                    // Every alert's LongDescription becomes a bullet row that cannot be clicked
                    // and has an empty action, so tapping it does nothing.
                    if (_appStateService.EpmpAlerts.Any())
                    {
                        var messages = _appStateService.EpmpAlerts.Select(c => c.LongDescription);

                        foreach (var message in messages)
                        {
                            alertsMenuItem.Add(new MenuItem($"• {message}", string.Empty)
                            {
                                MenuAction = MenuItemAction.CustomAction,
                                Action = () => { },
                                IsClickable = false
                            });
                        }

                        alertsMenuItem.IsVisible = true;
                    }
                }
            }
            else
            {
                profileMenuItem.Add(new MenuItem("Edit contact info", "MemberContactInfoPage"));
                profileMenuItem.Add(new MenuItem("Edit address", "MemberAddressPage"));
                communicationMenuItem.Add(new MenuItem("Communication preferences", "MemberCommunicationPreferencesPage"));
            }

            // Profile switching is offered only when the logged-in user has two or more member
            // profiles.
            if (_appStateService.LoggedInUserInfo.MemberProfiles.Count > 1)
            {
                profileMenuItem.Add(new MenuItem("Switch Profile", "ProfileSelectionPage"));
            }

            communicationMenuItem.Add(new MenuItem("Push notifications", "PushNotificationsSettingsPage"));



            var menuItems = new ObservableCollection<MenuItemCollection>
            {
                    profileMenuItem,
                    communicationMenuItem,
                    settingsMenuItem
            };

            // Inserting at index 0 puts visible alerts above the three fixed groups.
            if (alertsMenuItem.IsVisible == true)
                menuItems.Insert(0, alertsMenuItem);

            return menuItems;
        }

        /// <summary>
        /// Gathers a fresh token and the selected member's details into the key/value payload for
        /// the SSO call. The uuid joins SubscriberId with the member suffix padded to two digits:
        /// subscriber "123" with suffix 1 gives "123-01", and suffix 12 stays "12".
        /// </summary>
        private async Task<Dictionary<string, string>> GetEpmpData(string pageName)
        {
            var token = await _userService.GetUserTokenAsync();
            var selectedMember = _appStateService.SelectedMember;
            return new Dictionary<string, string>
            {
                ["subject"] = "SIERRA_Mobile",
                ["user_id"] = token.Username,
                ["user_type"] = "One Healthcare ID",
                ["uuid"] = selectedMember.SubscriberId + "-" + selectedMember.MemberSuffix.ToString().PadLeft(2, '0'),
                ["uuid_type"] = "SCRSIERRA",
                ["dob"] = selectedMember.BirthDate.ToString("yyyy-MM-dd"),
                ["first_nm"] = selectedMember.MemberFirstName,
                ["lst_nm"] = selectedMember.MemberLastName,

                ["policy_nbr"] = selectedMember.GroupId,
                ["pageName"] = pageName,
            };
        }
    }
}
