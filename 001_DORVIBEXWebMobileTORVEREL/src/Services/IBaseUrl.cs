/*
 * Returns a base URL string from the platform implementation.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IBaseUrl
    {
        string Get();
    }
}
