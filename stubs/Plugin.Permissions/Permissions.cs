// Stand-in for Plugin.Permissions (not served by any package registry): the device's permission
// prompt. The user's answer comes from the device stand-in: granted unless DeviceStandIn.DenyPermissions.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsImplementation();
    }

    internal class PermissionsImplementation : IPermissions
    {
        /// <summary>
        /// The permission asked about is ignored here, while the plugin itself asks the platform
        /// about each one.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Status);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var status = Status;
            foreach (var permission in permissions)
            {
                DeviceStandIn.Output?.Invoke($"[phone] permission prompt: allow {permission}? {(status == PermissionStatus.Granted ? "Allow" : "Deny")}");
            }
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => status));
        }

        private static PermissionStatus Status => DeviceStandIn.DenyPermissions ? PermissionStatus.Denied : PermissionStatus.Granted;
    }
}

namespace Plugin.Permissions.Abstractions
{
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }

    public enum Permission
    {
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}
