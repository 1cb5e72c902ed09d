// Stand-in for Xamarin.Essentials FileSystem: the app package's assets are the head's Assets/ folder
// under DeviceStandIn.AppPackageDirectory.
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>
        /// Opens a file bundled in the app's Assets (a '\' in the name is a '/'); throws
        /// FileNotFoundException when there is no such asset.
        /// </summary>
        public static Task<Stream> OpenAppPackageFileAsync(string filename)
        {
            string path = Path.Combine(DeviceStandIn.AppPackageDirectory, "Assets", filename.Replace('\\', '/'));
            if (!File.Exists(path))
            {
                throw new FileNotFoundException($"No asset named {filename} in the app package.", filename);
            }
            return Task.FromResult<Stream>(File.OpenRead(path));
        }
    }
}
