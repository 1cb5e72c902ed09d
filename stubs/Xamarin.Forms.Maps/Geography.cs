// Stand-in for Xamarin.Forms.Maps' geography types (not served by any package registry): Position,
// Distance and MapSpan with the real math on a spherical earth.
using System;
using System.Globalization;

namespace Xamarin.Forms.Maps
{
    /// <summary>
    /// A point on the earth; latitude is clamped to [-90, 90], longitude wrapped into [-180, 180).
    /// </summary>
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = longitude >= -180.0 && longitude < 180.0 ? longitude : ((longitude + 180.0) % 360.0 + 360.0) % 360.0 - 180.0;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "{0:0.######}, {1:0.######}", Latitude, Longitude);
    }

    public struct Distance
    {
        internal const double MetersPerMile = 1609.344;

        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers => Meters / 1000.0;

        public double Miles => Meters / MetersPerMile;

        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000.0);
    }

    /// <summary>
    /// A map region: a centre and its height/width in degrees.
    /// </summary>
    public sealed class MapSpan
    {
        internal const double EarthRadiusKm = 6371.0;
        private const double EarthCircumferenceKm = 2 * Math.PI * EarthRadiusKm;
        private const double MinimumDegrees = 0.00001;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, MinimumDegrees), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, MinimumDegrees), 180.0);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>
        /// Half the shorter side of the region.
        /// </summary>
        public Distance Radius
        {
            get
            {
                double heightKm = LatitudeDegrees / 360.0 * EarthCircumferenceKm;
                double widthKm = LongitudeDegrees / 360.0 * CircleOfLatitudeKm(Center.Latitude);
                return Distance.FromKilometers(Math.Min(heightKm, widthKm) / 2);
            }
        }

        /// <summary>
        /// The region whose circle of the given radius around the centre just fits.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius) =>
            new MapSpan(center,
                2 * radius.Kilometers / EarthCircumferenceKm * 360.0,
                2 * radius.Kilometers / CircleOfLatitudeKm(center.Latitude) * 360.0);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "centre {0}, {1:0.######}° x {2:0.######}°", Center, LatitudeDegrees, LongitudeDegrees);

        private static double CircleOfLatitudeKm(double latitude) =>
            Math.Max(EarthCircumferenceKm * Math.Cos(latitude * Math.PI / 180.0), 0.001);
    }
}
