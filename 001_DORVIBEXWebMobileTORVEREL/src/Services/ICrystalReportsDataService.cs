/*
 * Fetches member documents: the ID card, the summary of benefits, explanation-of-benefits
 * documents and plan documents. GetMemberIdCard takes no arguments. The plan document comes back
 * as raw bytes, while the others return FileModel.
 */
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface ICrystalReportsDataService
    {
        Task<MemberIdCard> GetMemberIdCard();

        Task<FileModel> GetSummaryOfBenefitsDocumentAsync(string memberNumber);

        Task<FileModel> GetExplantionOfBenefitsDocumentAsync(string claimdId, string eobDate);

        Task<byte[]> GetPlanDocumentAsync(string subscriberId, string memberSuffix);
    }
}
