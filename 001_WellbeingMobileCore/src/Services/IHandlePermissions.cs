/*
 * Asks the platform about camera, location and external storage permissions. Camera gives a
 * three-way status, and only the location services check is synchronous.
 */
using System.Threading.Tasks;

namespace WellbeingMobile.Core.Services
{
	public enum CameraPermissionStatusTypes
	{
		Authorized,
		Unauthorized,
		NotDetermined
	}

	public interface IHandlePermissions
    {
		Task<CameraPermissionStatusTypes> CameraPermissionGranted();
        bool LocationServiceEnabled();
        Task<bool> LocationPermissionGranted();
		Task<bool> ShouldShowLocationPermission();
		Task<bool> WriteExternalStoragePermissionGranted();
    }
}
