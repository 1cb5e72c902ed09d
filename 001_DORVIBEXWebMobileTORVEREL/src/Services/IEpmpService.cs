/*
 * Asks, for a given member, about EPMP eligibility, that member's EPMP alerts and an EPMP email
 * update. Each call is asynchronous and takes MemberDetails.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IEpmpService
    {
        Task<bool> IsEpmpEligible(MemberDetails member);

        Task<IEnumerable<EpmpAlert>> EpmpAlerts(MemberDetails member);

        Task<bool> EpmpEmailUpdate(MemberDetails member);
    }
}
