/*
 * Opens the platform share sheet for one file at the given full path, using Xamarin.Essentials
 * Share.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    using System.Threading.Tasks;
    using Xamarin.Essentials;

    public class ShareService : IShareService
    {
        public async Task ShareFileAsync(string fullPath)
        {
            await Share.RequestAsync(new ShareFileRequest { File = new ShareFile(fullPath) });
        }
    }
}
