/*
 * Asks for location permission before a location-dependent page opens, and reports whether that
 * page may proceed. If the permission plugin already reports the permission as Granted, it returns
 * true without any prompt. Otherwise it shows an OK/Cancel alert and asks the platform for
 * permission only after OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Navigation;
using Prism.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class AppPermissionsService : IAppPermissionsService
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        public AppPermissionsService(INavigationService navigationService,
            IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }
        /// <summary>
        /// Returns false when the user cancels the alert, or when the request result has any Denied
        /// entry. Any other status in the result, such as Unknown, still yields true.
        /// </summary>
        public async Task<bool> CheckLoctionPermissinsAsync()
        {
            var status = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);
            var result = new Dictionary<Plugin.Permissions.Abstractions.Permission, Plugin.Permissions.Abstractions.PermissionStatus>();
            if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                bool request = await _dialogService.DisplayAlertAsync("Request", "Location access required in order to access Care Locations.", "OK", "Cancel");
                if (request)
                {
                    result = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);
                    if (result.Any(p => p.Value == Plugin.Permissions.Abstractions.PermissionStatus.Denied))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }
}
