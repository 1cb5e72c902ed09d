/*
 * Opens another app, named by a string.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IOpenAppService
    {
        void OpenExternalApp(string appName);
    }
}
