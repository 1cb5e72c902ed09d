/*
 * Fetches the selected member's referrals submitted over the past year through the shared
 * ExtendedHttpClient, building the query from the member number and today's date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class ArDataService : IArDataService
    {
        private readonly ExtendedHttpClient _httpService;

        public ArDataService(ExtendedHttpClient httpService)
        {
            _httpService = httpService;
        }

        public async Task<IEnumerable<Referral>> GetReferralsAsync(string memberNumber)
        {
            // The member number must have at least ten characters: the first nine are the
            // subscriber id and the tenth is the suffix, so "1234567890" gives 123456789 and 0,
            // and shorter input throws. Dates use MM/dd/yyyy in the invariant culture, so the
            // device locale does not change them.
            var url = "ar/api/v1/SearchReferral/MemberReferralsBySubscriberId?" +
                $"patientSubscriberId={memberNumber.Substring(0, 9)}" +
                $"&PatientMemberSuffix={memberNumber.Substring(9, 1)}" +
                $"&referralSubmissionFromDate={DateTime.Today.AddYears(-1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)}" +
                $"&referralSubmissionToDate={DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)}";

            return await _httpService.GetAsync<IEnumerable<Referral>>(url);
            
        }
    }
}
