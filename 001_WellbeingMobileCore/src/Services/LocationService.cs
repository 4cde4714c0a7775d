/*
 * Fetches the device position through Xamarin.Essentials. It checks that location services are on
 * and that permission is granted before asking Geolocation at medium accuracy, and raises
 * OnLocationUpdated with each fetched result. Failed checks and thrown Essentials exceptions are
 * turned into TryNotifyUser calls with the caller-supplied texts and optional actions, so problems
 * show up as a toast or snackbar instead of escaping, and null is returned. A second method turns
 * coordinates into the first matching placemark and also returns null on failure.
 */
namespace WellbeingMobile.Core.Services
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Xamarin.Essentials;

    [ExcludeFromCodeCoverage]
    public class LocationService : ILocationService
    {
        private readonly IPlatformService platformService;
        private readonly IHandlePermissions handlePermissions;

        public event EventHandler<Location> OnLocationUpdated;

        public LocationService(IPlatformService platformService, IHandlePermissions handlePermissions)
        {
            this.platformService = platformService;
            this.handlePermissions = handlePermissions;
        }

        public async Task<Location> GetLocationAsync(
            TimeSpan timeout = default,
            CancellationToken ct = default,
            string featureNotSupportedMessage = default,
            string featureNotEnabledMessage = default,
            string featureNotEnabledActionText = default,
            Action featureNotEnabledAction = default,
            string permissionDeniedMessage = default,
            string permissionDeniedActionText = default,
            Action permissionDeniedAction = default,
            string unableGetLocationMessage = default)
        {
            Location geoLocation = null;

            try
            {
                if (handlePermissions.LocationServiceEnabled())
                {
                    if (await handlePermissions.LocationPermissionGranted().ConfigureAwait(true))
                    {
                        GeolocationRequest geoLocationRequest = new GeolocationRequest(
                            GeolocationAccuracy.Medium,
                            timeout);

                        // OnLocationUpdated is raised with whatever Geolocation returns, including
                        // null.
                        geoLocation = await Geolocation.GetLocationAsync(geoLocationRequest, ct).ConfigureAwait(true);

                        OnLocationUpdated?.Invoke(this, geoLocation);
                    }
                    else
                    {
                        // The permission-denied message appears only when
                        // ShouldShowLocationPermission reports false; otherwise the method returns
                        // null without showing anything.
                        if (!await handlePermissions.ShouldShowLocationPermission().ConfigureAwait(true))
                        {
                            TryNotifyUser(permissionDeniedMessage, permissionDeniedActionText, permissionDeniedAction);
                        }
                    }
                }
                else
                {
                    TryNotifyUser(featureNotEnabledMessage, featureNotEnabledActionText, featureNotEnabledAction);
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                TryNotifyUser(featureNotSupportedMessage);
            }
            catch (FeatureNotEnabledException fneEx)
            {
                TryNotifyUser(featureNotEnabledMessage, featureNotEnabledActionText, featureNotEnabledAction);
            }
            catch (PermissionException pEx)
            {
                TryNotifyUser(permissionDeniedMessage, permissionDeniedActionText, permissionDeniedAction);
            }
            catch (Exception ex)
            {
                TryNotifyUser(unableGetLocationMessage);
            }

            return geoLocation;
        }

        public async Task<Placemark> GetPlacemarkFromLocation(double latitude, double longitude)
        {
            Placemark placemark = null;

            try
            {
                var placemarks = await Geocoding.GetPlacemarksAsync(latitude, longitude).ConfigureAwait(true);

                // A failure inside geocoding yields null, and so does an empty or null result
                // list.
                placemark = placemarks?.FirstOrDefault();
            }
            catch (Exception ex)
            {
            }

            return placemark;
        }

        /// <summary>
        /// Shows nothing for a blank message. It shows a snackbar with a button only when both the
        /// action text and the action are given; otherwise it shows a plain toast.
        /// </summary>
        private void TryNotifyUser(string message, string actionText = default, Action action = default)
        {
            if(!string.IsNullOrWhiteSpace(message))
            {
                if (!string.IsNullOrWhiteSpace(actionText) && action != null)
                {
                    platformService.ShowSnackBar(message, actionText, action);
                }
                else
                {
                    platformService.ShowToast(message);
                }
            }
        }
    }
}
