// Stand-in for Xamarin.Essentials Location and Geolocation: the device's position is the one the host
// gave (DeviceStandIn.Location); distances are real great-circle (haversine) distances.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        private const double EarthRadiusKm = 6371.0;
        private const double KmPerMile = 1.609344;

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Great-circle distance between two points on a spherical earth (haversine formula).
        /// </summary>
        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            double dLat = ToRadians(locationEnd.Latitude - locationStart.Latitude);
            double dLon = ToRadians(locationEnd.Longitude - locationStart.Longitude);
            double a = Math.Pow(Math.Sin(dLat / 2), 2)
                + Math.Cos(ToRadians(locationStart.Latitude)) * Math.Cos(ToRadians(locationEnd.Latitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
            double km = EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? km / KmPerMile : km;
        }

        /// <summary>
        /// Gives only the two coordinates, such as "36.1, -115.17", unlike Xamarin.Essentials,
        /// whose text names each of its fields.
        /// </summary>
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "{0:0.######}, {1:0.######}", Latitude, Longitude);

        private static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
    }

    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public static class Geolocation
    {
        /// <summary>
        /// The device's location; asks for the location permission first, like the phone.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            if (DeviceStandIn.DenyPermissions)
            {
                throw new PermissionException("Location permission was denied.");
            }
            if (DeviceStandIn.Location == null)
            {
                throw new FeatureNotEnabledException("Location services are not enabled on device.");
            }
            // The request, and so its accuracy, is ignored in this stub, unlike
            // Xamarin.Essentials, which hands it to the platform location service.
            return Task.FromResult(new Location(DeviceStandIn.Location.Latitude, DeviceStandIn.Location.Longitude));
        }
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
            DesiredAccuracy = accuracy;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public enum GeolocationAccuracy
    {
        Default,
        Best
    }
}
