/*
 * Answers the Core code's permission and location questions through Plugin.Permissions and
 * Android's LocationManager. The camera, location and storage checks all go through
 * IsPermissionGranted. That method reads the current status and, if the permission is not granted,
 * requests it, so a query can put a system prompt in front of the user. Exceptions from the plugin
 * or from the location service are swallowed and reported as "not granted" or "disabled".
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Droid.Code.Common.Services
{
    public class HandlePermissions : IHandlePermissions
    {
        public async Task<CameraPermissionStatusTypes> CameraPermissionGranted()
        {
            // A false result maps to NotDetermined, so this method never returns any other
            // denied-style status.
            var isCameraPermissionGranted = await IsPermissionGranted<CameraPermission>().ConfigureAwait(true) ? CameraPermissionStatusTypes.Authorized : CameraPermissionStatusTypes.NotDetermined;
            return isCameraPermissionGranted;
        }

        public bool LocationServiceEnabled()
        {
            // Stays false if the system-service lookup, the cast or the provider query throws.
            var isLocationEnabled = false;
            try
            {
                var locationManager = (Android.Locations.LocationManager)Application.Context.GetSystemService(Android.Content.Context.LocationService);
                // Only the GPS provider is checked, so location that is on for network providers
                // alone counts as disabled.
                isLocationEnabled = locationManager.IsProviderEnabled(Android.Locations.LocationManager.GpsProvider);
            }
            catch (Exception) { }

            return isLocationEnabled;
        }

        public async Task<bool> LocationPermissionGranted()
        {
            return await IsPermissionGranted<LocationPermission>().ConfigureAwait(true);
        }

        public async Task<bool> ShouldShowLocationPermission()
        {
            // Only asks whether a rationale should be shown and does not prompt. Unlike
            // IsPermissionGranted, this path has no try/catch, so plugin exceptions reach the
            // caller.
            return await ShouldShowRequestPermissionRationaleAsync(Permission.Location).ConfigureAwait(true);
        }

        public async Task<bool> WriteExternalStoragePermissionGranted()
        {
            // This checks the storage permission.
            return await IsPermissionGranted<StoragePermission>().ConfigureAwait(true);
        }

        #region Private Methods

        /// <summary>
        /// Checks the status first and requests the permission only when it is not already granted.
        /// The request result then decides the answer, so a denied request or any exception yields
        /// false.
        /// </summary>
        private async Task<bool> IsPermissionGranted<PermissionType>()
          where PermissionType : BasePermission, new()
        {
            var isPermissionGranted = false;

            try
            {
                var result = await CrossPermissions.Current.CheckPermissionStatusAsync<PermissionType>();

                if (result == PermissionStatus.Granted)
                {
                    isPermissionGranted = true;
                }
                else
                {
                    // The request is awaited without ConfigureAwait, unlike the public wrappers,
                    // so it resumes on the captured context.
                    result = await CrossPermissions.Current.RequestPermissionAsync<PermissionType>();
                    if (result == PermissionStatus.Granted)
                    {
                        isPermissionGranted = true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return isPermissionGranted;
        }


        private async Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permissionType)
        {
            var shouldShowRequestPermissionRationaleAsync = false;

            shouldShowRequestPermissionRationaleAsync = await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permissionType).ConfigureAwait(true);

            return shouldShowRequestPermissionRationaleAsync;
        }

        #endregion
    }
}
