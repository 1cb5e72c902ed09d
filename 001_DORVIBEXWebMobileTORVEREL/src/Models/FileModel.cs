/*
 * File contents as bytes, together with its full path and file name.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class FileModel
    {
        public byte[] FileContent { get; set; }
        public string FullPath { get; set; }
        public string FileName { get; set; }
    }
}
