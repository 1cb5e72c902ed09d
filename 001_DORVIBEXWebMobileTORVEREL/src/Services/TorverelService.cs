/*
 * Fetches care locations for a ZIP code and member key with one GET to the care-locations
 * endpoint, deserializing the response as a list of CareLocation.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DORVIBEX.Web.Mobile.TORVEREL.Models;

    public class TorverelService : ITorverelService
    {
        private const string CareLocationsUrl = "omcmobile/api/v1.1/CareLocations/care-locations";

        private readonly ExtendedHttpClient _httpService;

        public TorverelService(ExtendedHttpClient httpService)
        {
            _httpService = httpService;
        }

        public async Task<List<CareLocation>> GetCareLocationsAsync(string zipCode, int memberKey)
        {
            // Both values are inserted as they are; for example, zipCode 12345 and memberKey 7
            // give care-locations?zipcode=12345&memberKey=7.
            var urlQuery = $"{CareLocationsUrl}?zipcode={zipCode}&memberKey={memberKey}";
            return await _httpService.GetAsync<List<CareLocation>>(urlQuery);
        }
    }
}
