// Stand-in for Xamarin.Forms.Maps' Geocoder, a device/online service: it answers from the places the
// host gave the device stand-in (Xamarin.Essentials.DeviceStandIn.Places: address text with its zip
// code, and position), never from fixed text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Xamarin.Forms.Maps
{
    public class Geocoder
    {
        /// <summary>
        /// How far from a known place a position may be and still get its address.
        /// </summary>
        private const double NearbyKm = 50;

        private static readonly Regex _zipCode = new Regex(@"\b[0-9]{5}(?:-[0-9]{4})?\b");

        /// <summary>
        /// Addresses of the known places within 50 km of the position, nearest first (at most 5), as
        /// the host wrote them (e.g. "3950 S Las Vegas Blvd, Las Vegas, NV 89119"; lines may be joined
        /// with newlines as the platform geocoder does).
        /// </summary>
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            var here = new Location(position.Latitude, position.Longitude);
            var addresses = DeviceStandIn.Places
                .Select(p => (p.Address, Km: Location.CalculateDistance(here, p.Position, DistanceUnits.Kilometers)))
                .Where(p => p.Km <= NearbyKm)
                .OrderBy(p => p.Km)
                .Take(5)
                .Select(p => p.Address)
                .ToList();
            return Task.FromResult<IEnumerable<string>>(addresses);
        }

        /// <summary>
        /// Positions of the known places whose address contains the text, or whose zip code the text names.
        /// </summary>
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            string query = Normalize(address);
            var zipCodes = _zipCode.Matches(address ?? string.Empty).Cast<Match>().Select(m => m.Value).ToList();
            var positions = DeviceStandIn.Places
                .Where(p => query.Length > 0 && (Normalize(p.Address).Contains(query) || zipCodes.Any(z => _zipCode.Matches(p.Address).Cast<Match>().Any(m => m.Value == z))))
                .Select(p => new Position(p.Position.Latitude, p.Position.Longitude))
                .ToList();
            return Task.FromResult<IEnumerable<Position>>(positions);
        }

        private static string Normalize(string text) =>
            Regex.Replace((text ?? string.Empty).Replace(",", " ").ToLowerInvariant(), @"\s+", " ").Trim();
    }
}
