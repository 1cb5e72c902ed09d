/*
 * Fetches care locations for a zip code and an int member key.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface ITorverelService
    {
        Task<List<CareLocation>> GetCareLocationsAsync(string zipCode, int memberKey);
    }
}
