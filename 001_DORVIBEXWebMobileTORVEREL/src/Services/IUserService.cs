/*
 * Handles the user token lifecycle: login, logout, refresh, reading the current token, login from
 * an activity and registration.
 */
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IUserService
    {
        /// <summary>
        /// promptForLogin defaults to true.
        /// </summary>
        Task<UserToken> LoginAsync(bool promptForLogin = true, string impersonatedSynevanUserId = "");

        Task LogoutAsync();

        Task<UserToken> RefreshUserTokenAsync();

        Task<UserToken> GetUserTokenAsync();

        /// <summary>
        /// Unlike LoginAsync, this returns no token and takes no impersonation id.
        /// </summary>
        Task LoginFromActivityAsync(bool promptForLogin = true);

        Task<UserToken> RegisterAsync(string registerUsername);
    }
}
