/*
 * Lists and checks insurance cards synchronously, and loads or removes one card asynchronously. A
 * card is identified by MemberIdCardName.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IInsuranceCardService
    {
        bool HasInsuranceCards();

        List<string> GetInsuranceCardFileNames();

        List<MemberIdCardName> GetInsuranceCardMemberNames();

        Task<MemberIdCard> GetInsuranceCard(MemberIdCardName memberIdCardName);

        Task RemoveInsuranceCard(MemberIdCardName memberIdCardName);
    }
}
