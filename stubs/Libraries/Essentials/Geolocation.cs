// Stands in for Xamarin.Essentials' location types, Geolocation and Geocoding. This machine has no
// position sensor and no geocoder: a position is known only when WELLBEING_LOCATION gives one, a place only when WELLBEING_PLACE names it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Accuracy in metres; null when unknown.
        /// </summary>
        public double? Accuracy { get; set; }
    }

    public class Placemark
    {
        public string Thoroughfare { get; set; }

        public string Locality { get; set; }

        public string SubLocality { get; set; }

        public string AdminArea { get; set; }

        public string SubAdminArea { get; set; }
    }

    public enum GeolocationAccuracy
    {
        Medium
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }

        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// Reads "latitude,longitude,accuracy" from WELLBEING_LOCATION; null (no fix) when it is not set.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken = default)
        {
            cancelToken.ThrowIfCancellationRequested();

            var value = Environment.GetEnvironmentVariable("WELLBEING_LOCATION");
            if (string.IsNullOrWhiteSpace(value))
            {
                return Task.FromResult<Location>(null);
            }

            var parts = value.Split(',');
            var location = new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
            if (parts.Length > 2)
            {
                location.Accuracy = double.Parse(parts[2], CultureInfo.InvariantCulture);
            }

            return Task.FromResult(location);
        }
    }

    public static class Geocoding
    {
        /// <summary>
        /// There is no address database here: WELLBEING_PLACE ("street,city") is the place found at
        /// any position; without it no placemark is found.
        /// </summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            var value = Environment.GetEnvironmentVariable("WELLBEING_PLACE");
            if (string.IsNullOrWhiteSpace(value))
            {
                return Task.FromResult<IEnumerable<Placemark>>(new Placemark[0]);
            }

            var parts = value.Split(',');
            return Task.FromResult<IEnumerable<Placemark>>(new[] { new Placemark { Thoroughfare = parts[0].Trim(), Locality = parts.Length > 1 ? parts[1].Trim() : null } });
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message)
        {
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }
}
