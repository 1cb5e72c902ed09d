/*
 * Asks asynchronously whether location permission is available, and returns a bool.
 */
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IAppPermissionsService
    {
        Task<bool> CheckLoctionPermissinsAsync();
    }
}
