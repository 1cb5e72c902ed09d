/*
 * Starts an Android OAuth login. It returns nothing, so callers get no result here.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IAndroidOauthLoginService
    {
        void LogIn();
    }
}
