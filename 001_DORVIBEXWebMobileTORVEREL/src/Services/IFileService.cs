/*
 * Saves, reads, lists and deletes files by name inside a special folder. Every member defaults
 * that folder to LocalApplicationData.
 */
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IFileService
    {
        /// <summary>
        /// A caller that saves to a non-default folder must pass the same folder when reading,
        /// listing or deleting. Otherwise those calls look in LocalApplicationData instead.
        /// </summary>
        Task SaveFileAsync(string fileName, byte[] fileContent, System.Environment.SpecialFolder folder = System.Environment.SpecialFolder.LocalApplicationData);
  
      Task<FileModel> GetFileAsync(string fileName, System.Environment.SpecialFolder folder = System.Environment.SpecialFolder.LocalApplicationData);
   
        /// <summary>
        /// The two listing members take the same searchPattern and folder. One returns paths, the
        /// other names.
        /// </summary>
        string[] GetFilePathsInDirectory(string searchPattern, System.Environment.SpecialFolder folder = System.Environment.SpecialFolder.LocalApplicationData);
     
      string[] GetFileNamesInDirectory(string searchPattern, System.Environment.SpecialFolder folder = System.Environment.SpecialFolder.LocalApplicationData);

        void DeleteFile(string fileName, System.Environment.SpecialFolder folder = System.Environment.SpecialFolder.LocalApplicationData);
    }
}
