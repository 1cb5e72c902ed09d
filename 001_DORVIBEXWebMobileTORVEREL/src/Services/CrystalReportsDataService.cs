/*
 * Downloads member documents (ID card images, benefits summaries, explanations of benefits and
 * plan kits) through ExtendedHttpClient. GetMemberIdCard and GetPlanDocumentAsync read the member
 * currently selected in IAppStateService, so one must be selected before they are called. PDF
 * downloads for benefits and claims are wrapped in a FileModel whose file name is built from the
 * member or claim id.
 */
using System;
using System.Threading.Tasks;

using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class CrystalReportsDataService : ICrystalReportsDataService
    {
        private readonly ExtendedHttpClient _httpService;
        private readonly IAppStateService _appStateService;

        public CrystalReportsDataService(ExtendedHttpClient httpService, IAppStateService appStateService)
        {
            _httpService = httpService;
            _appStateService = appStateService;
        }

        public async Task<MemberIdCard> GetMemberIdCard()
        {
            var memberDetails = _appStateService.SelectedMember;
            // ToShortDateString follows the device's current culture, so the date format sent in
            // this query changes with the locale.
            var queryString = $"subscriberId={memberDetails.SubscriberId}&memberSuffix={memberDetails.MemberSuffix}" +
                $"&groupId={memberDetails.GroupId}&asOfDate={memberDetails.AsOfDate.ToShortDateString()}";

            return await _httpService.GetAsync<MemberIdCard>("crystalreport/api/v1/ays/GetFiservMemberIdCardSidesAsBase64PngImages?" + queryString);
        }

        public async Task<FileModel> GetSummaryOfBenefitsDocumentAsync(string memberNumber)
        {
            // The request date is today's local date, formatted in the current culture.
            byte[] pdfContent = await _httpService.DownLoadFileAsync($"crystalreport/api/v1/sbc/StreamOutSbcReportByMember?memberId={memberNumber}&requestDate={DateTime.Now.ToShortDateString()}");
            
            return new FileModel()
            {
                FileContent = pdfContent,
                FileName = "Summary Of Benefits and Coverage For " + memberNumber + ".pdf"
            };
        }

        public async Task<FileModel> GetExplantionOfBenefitsDocumentAsync(string claimdId, string eobDate)
        {
            byte[] pdfContent = await _httpService.DownLoadFileAsync($"crystalreport/api/v1/ays/StreamOutEOBByclaimId?claimId={claimdId}");
            return new FileModel()
            {
                FileContent = pdfContent,
                FileName = "Explanation of Benefits For Claim " +claimdId + ".pdf"
            };
        }

        /// <summary>
        /// Returns raw bytes rather than a FileModel, so the caller names the file.
        /// </summary>
        public async Task<byte[]> GetPlanDocumentAsync(string subscriberId, string memberSuffix)
        {
            // Only AsOfDate comes from the selected member. The subscriber id and suffix come from
            // the arguments.
            var memberDetails = _appStateService.SelectedMember;
            return await _httpService.DownLoadFileAsync($@"crystalreport/api/v1/memberkit/StreamOutMemberKit?subscriberId={subscriberId}&memberSuffix={memberSuffix}&effectiveDate={memberDetails.AsOfDate.ToShortDateString()}");
        }
    }
}
