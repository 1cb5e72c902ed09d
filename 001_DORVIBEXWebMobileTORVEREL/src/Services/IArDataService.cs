/*
 * Fetches a member's referrals asynchronously, keyed by member number string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IArDataService
    {
        Task<IEnumerable<Referral>> GetReferralsAsync(string memberNumber);
    }
}
