/*
 * Sends a member's identity to the EPMP mobile endpoints to fetch alerts and to check eligibility,
 * and sends the member's email to update it. Each call goes through ExtendedHttpClient, which
 * writes the anonymous request bodies as camel-case JSON, so MemberNumber goes out as
 * memberNumber.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class EpmpService : IEpmpService
    {
        private ExtendedHttpClient _httpService;

        public EpmpService(ExtendedHttpClient httpService)
        {
            _httpService = httpService;
        }

        /// <summary>
        /// The alert and eligibility calls send the same five fields. BirthDate is formatted as
        /// yyyy-MM-dd beforehand, so it goes out as a plain date such as 1980-04-02 rather than as
        /// the serializer's ISO date-time.
        /// </summary>
        public async Task<IEnumerable<EpmpAlert>> EpmpAlerts(MemberDetails member) => await _httpService.PostAsync<IEnumerable<EpmpAlert>>(
                "PdfUACompliance/api/v1/epmp/mobile/alerts",
                new
                {
                    member.MemberNumber,
                    member.MemberFirstName,
                    member.MemberLastName,                    
                    member.GroupId,
                    BirthDate = member.BirthDate.ToString("yyyy-MM-dd")
                }
            );        

        public async Task<bool> IsEpmpEligible(MemberDetails member) => await _httpService.PostAsync<bool>(
                    "PdfUACompliance/api/v1/epmp/mobile/is-eligible",
                    new
                    {
                        member.MemberNumber,
                        member.MemberFirstName,
                        member.MemberLastName,
                        member.GroupId,
                        BirthDate = member.BirthDate.ToString("yyyy-MM-dd")
                    }
                );

        /// <summary>
        /// Only the member number and email are sent. A null Email is dropped from the JSON because
        /// the serializer ignores null values.
        /// </summary>
        public async Task<bool> EpmpEmailUpdate(MemberDetails member) => await _httpService.PutAsync<bool>(
                    "PdfUACompliance/api/v1/epmp/mobile/email",
                    new
                    {
                        member.MemberNumber,
                        member.Email
                    }
                );
    }
}
