/*
 * Stores and reads whole files by name under the folder that Environment.GetFolderPath gives for a
 * special folder, LocalApplicationData unless another is passed. Every method that takes a file
 * name builds its path through GetPath. SaveFileAsync writes the whole byte array, GetFileAsync
 * reads the whole file back into a FileModel, and the listing methods look only at the top level
 * of the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    /// <summary>
    /// Files kept directly in one of the app's special folders (Environment.GetFolderPath).
    /// </summary>
    public class FileService : IFileService
    {
        /// <summary>
        /// Creates the folder if needed and replaces a file of the same name.
        /// </summary>
        public async Task SaveFileAsync(string fileName, byte[] fileContent, Environment.SpecialFolder folder = Environment.SpecialFolder.LocalApplicationData)
        {
            var path = GetPath(fileName, folder);
            // CreateDirectory does nothing when the folder exists, and it also creates a subfolder
            // named in fileName, such as "a/b.txt".
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // FileMode.Create truncates an existing file, so a shorter content leaves none of the
            // old bytes behind.
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                // Null content writes zero bytes, leaving an empty file.
                await stream.WriteAsync(fileContent ?? new byte[0], 0, fileContent?.Length ?? 0);
            }
        }

        /// <summary>
        /// Null when the file does not exist.
        /// </summary>
        public async Task<FileModel> GetFileAsync(string fileName, Environment.SpecialFolder folder = Environment.SpecialFolder.LocalApplicationData)
        {
            var path = GetPath(fileName, folder);
            // A missing file gives null, while an empty file gives a FileModel with zero-length
            // content.
            if (!File.Exists(path))
                return null;

            using (var stream = File.OpenRead(path))
            using (var memoryStream = new MemoryStream())
            {
                await stream.CopyToAsync(memoryStream);
                return new FileModel { FileContent = memoryStream.ToArray(), FullPath = path, FileName = fileName };
            }
        }

        public string[] GetFilePathsInDirectory(string searchPattern, Environment.SpecialFolder folder = Environment.SpecialFolder.LocalApplicationData)
        {
            var directory = Environment.GetFolderPath(folder);
            // A missing folder yields an empty array instead of an exception.
            return Directory.Exists(directory) ? Directory.GetFiles(directory, searchPattern) : new string[0];
        }

        public string[] GetFileNamesInDirectory(string searchPattern, Environment.SpecialFolder folder = Environment.SpecialFolder.LocalApplicationData)
        {
            // Path.GetFileName drops the folder part, so each result can be passed back as
            // fileName to GetFileAsync or DeleteFile.
            return GetFilePathsInDirectory(searchPattern, folder).Select(Path.GetFileName).ToArray();
        }

        public void DeleteFile(string fileName, Environment.SpecialFolder folder = Environment.SpecialFolder.LocalApplicationData)
        {
            File.Delete(GetPath(fileName, folder));
        }

        private static string GetPath(string fileName, Environment.SpecialFolder folder)
        {
            return Path.Combine(Environment.GetFolderPath(folder), fileName);
        }
    }
}
