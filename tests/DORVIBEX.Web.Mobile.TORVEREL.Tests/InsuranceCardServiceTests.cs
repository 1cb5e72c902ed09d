/*
 * Checks InsuranceCardService against files written through FileService into an empty temporary
 * folder. The test expects card files to group into one entry per member and group, notes.txt to
 * be ignored, reading an entry to return the saved bytes, and removing it to delete both of its
 * files.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    public class InsuranceCardServiceTests
    {
        /// <summary>
        /// Cards saved as the ID-card page names them, read back through the file service from the app's data folder.
        /// </summary>
        [Fact]
        public async Task SavedCardFilesAreParsedIntoOneEntryPerMemberAndGroup()
        {
            var dataFolder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N")));
            // The test relies on this variable to point FileService at the new folder, so no
            // earlier files are seen.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder.FullName);
            var fileService = new FileService();
            foreach (var name in new[] { "Ann Lee_front_Gold Plan_.png", "Ann Lee_back_Gold Plan_.png", "Bo Lee_front.png", "notes.txt" })
            {
                await fileService.SaveFileAsync(name, new byte[] { 1, 2 });
            }
            var service = new InsuranceCardService(fileService);

            var names = service.GetInsuranceCardMemberNames();

            // Sorting makes the check independent of the order in which the service returns
            // entries.
            Assert.Equal(new[] { "Ann Lee/Gold Plan", "Bo Lee/" }, names.Select(n => n.MemberName + "/" + n.GroupName).OrderBy(n => n));
            var card = await service.GetInsuranceCard(names.Single(n => n.HasGroupName));
            Assert.Equal(new byte[] { 1, 2 }, card.BackFile.FileContent);
            await service.RemoveInsuranceCard(names.Single(n => n.HasGroupName));
            // Only the card without a group is left, and the text file is never listed.
            Assert.Equal(new[] { "Bo Lee_front.png" }, service.GetInsuranceCardFileNames());
        }
    }
}
