/*
 * Closes the running application. It returns void, so callers get no result.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface ICloseApplicaitonService
    {
        void CloseApplication();
    }
}
