/*
 * Reads and deletes insurance card images stored as PNG files in the local application data
 * folder, where each file name carries the member and an optional group. Listing finds front and
 * back images by name pattern, and GetInsuranceCardMemberNames parses those names into
 * MemberIdCardName values. GetInsuranceCard and RemoveInsuranceCard rebuild the same names from a
 * MemberIdCardName, so they find only files saved as member_front_group_.png or member_front.png,
 * with back in place of front for the reverse side.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using DORVIBEX.Web.Mobile.TORVEREL.Models;

    public class InsuranceCardService : IInsuranceCardService
    {
        private IFileService _fileService;
        private IAppStateService _appStateService;
        public InsuranceCardService(IFileService fileService)
        {
            _fileService = fileService;
        }

        /// <summary>
        /// Front matches come first, then back matches, so a card saved with both sides appears
        /// twice.
        /// </summary>
        public List<string> GetInsuranceCardFileNames()
        {
            var frontCardFiles = _fileService.GetFileNamesInDirectory("*_front*.png", Environment.SpecialFolder.LocalApplicationData);
            var backCardFiles = _fileService.GetFileNamesInDirectory("*_back*.png", Environment.SpecialFolder.LocalApplicationData);

            var allCardFileNames = new List<string>();
            allCardFileNames.AddRange(frontCardFiles);
            allCardFileNames.AddRange(backCardFiles);
           
            return allCardFileNames;
        }

        public bool HasInsuranceCards()
        {
            return GetInsuranceCardFileNames().Any();
        }

        public List<MemberIdCardName> GetInsuranceCardMemberNames()
        {
            var memberCardFiles = GetInsuranceCardFileNames();

            var memberNames = new List<MemberIdCardName>();

            foreach (var memberCardFile in memberCardFiles)
            {
                var memberName = new MemberIdCardName();
                // The member name is the text before the first underscore, so it can't contain one
                // itself. For M_front_G_.png the parts are M, front, G and .png, which gives group
                // G; M_front.png splits into two parts and has no group.
                var parsedName = memberCardFile.Split('_');
                memberName.MemberName = parsedName[0];
                if (parsedName.Length > 2)
                {
                    memberName.GroupName = parsedName[2];
                }
                memberNames.Add(memberName);
            }

            // Distinct merges the front and back entries of one card only as far as
            // MemberIdCardName equality allows.
            return memberNames.Distinct().ToList();
        }

        public async Task<MemberIdCard> GetInsuranceCard(MemberIdCardName memberIdCardName)
        {
            var memberName = memberIdCardName.MemberName;
            // The group is wrapped in underscores, giving M_front_G_.png, which matches the
            // four-part split used when parsing names.
            var groupFileNamePart = memberIdCardName.HasGroupName
                ? "_" + memberIdCardName.GroupName + "_" : "";
            var frontFileName = memberName + "_front" + groupFileNamePart + ".png";
            var backFileName = memberName + "_back" + groupFileNamePart + ".png";
            var frontFile = await _fileService.GetFileAsync(frontFileName, Environment.SpecialFolder.LocalApplicationData);
            var backFile = await _fileService.GetFileAsync(backFileName, Environment.SpecialFolder.LocalApplicationData);

            return new MemberIdCard
            {
                FrontFile = frontFile,
                BackFile = backFile
            };
        }

        public async Task RemoveInsuranceCard(MemberIdCardName memberIdCardName)
        {
            var memberName = memberIdCardName.MemberName; 
            var groupFileNamePart = memberIdCardName.HasGroupName
                ? "_" + memberIdCardName.GroupName + "_" : "";
            var frontFileName = memberName + "_front" + groupFileNamePart + ".png";
            var backFileName = memberName + "_back" + groupFileNamePart + ".png";

            _fileService.DeleteFile(frontFileName, Environment.SpecialFolder.LocalApplicationData);
            _fileService.DeleteFile(backFileName, Environment.SpecialFolder.LocalApplicationData);
        }

    }
}
