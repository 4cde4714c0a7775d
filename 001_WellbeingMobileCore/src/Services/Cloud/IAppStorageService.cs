using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// An interface to interact with the cloud's AppStorage feature.
    /// </summary>
    public interface IAppStorageService
    {
        /// <summary>
        /// Retrieves AppStorage for a user
        /// </summary>
        /// <returns>The AppStorages model</returns>
        Task<ApiResponse<AppStorages>> GetAppStorages();

        /// <summary>
        /// Retrieves a user AppStorage for a specified appliance
        /// </summary>
        /// <returns>The AppStorage model</returns>
        Task<ApiResponse<AppStorage>> GetAppStorage(ApplianceID pncId);

        /// <summary>
        /// Sets a user AppStorage data for a specified appliance
        /// </summary>
        Task<ApiResponse<Empty>> SetAppStorageData(AppStorageData appStorageData, ApplianceID? pncId = null);

        /// <summary>
        /// Sets a key/value pair with user AppStorage data for a specified appliance
        /// </summary>
        Task<ApiResponse<Empty>> SetAppStorageDataKeyValue<TValue>(string key, TValue value, ApplianceID? pncId = null);

        /// <summary>
        /// Sets a property with propertyName and value on user AppStorage data for a specified appliance
        /// eg, update sessionId
        /// </summary>
        Task<ApiResponse<Empty>> SetAppStorageDataProperty(string propertyName, object propertyValue,
            ApplianceID? pncId = null);

        /// <summary>
        /// Deletes a user AppStorage data for a specified appliance
        /// </summary>
        Task<ApiResponse<Empty>> DeleteAppStorageData(ApplianceID? pncId = null);
    }
}
