/*
 * Gets the device location with a timeout and cancellation, and an event carries location updates.
 * Coordinates can also be turned into a placemark. The optional messages, action texts and actions
 * in GetLocationAsync go with the failure cases their names give: not supported, not enabled,
 * permission denied and unable to get a location.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using Xamarin.Essentials;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.Services
{
    public interface ILocationService
    {
        event EventHandler<Location> OnLocationUpdated;
        Task<Location> GetLocationAsync(TimeSpan timeout = default, CancellationToken ct = default,
            string featureNotSupportedMessage = null,
            string featureNotEnabledMessage = null, string featureNotEnabledActionText = null, Action featureNotEnabledAction = null,
            string permissionDeniedMessage = null, string permissionDeniedActionText = null, Action permissionDeniedAction = null,
            string unableGetLocationMessage = null);
        Task<Placemark> GetPlacemarkFromLocation(double latitude, double longitude);
    }
}
