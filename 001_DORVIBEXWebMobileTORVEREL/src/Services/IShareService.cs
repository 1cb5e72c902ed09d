/*
 * Shares the file at the given full path asynchronously.
 */
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IShareService
    {
        Task ShareFileAsync(string fullPath);
    }
}
