using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Models.OutdoorAirQuality;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Outdoor air quality data, plus the stored location of each appliance used for lookups.
    /// </summary>
    public interface ICloudOutdoorAirQualityService
    {
        /// <summary>
        /// Looks up by coordinates. distanceKm defaults to -1 and period and oaqType default to
        /// null, so leaving them out marks them as unset.
        /// </summary>
        Task<ApiResponse<OutdoorAirQualityData>> GetOutdoorAirQualityData(double latitude, double longitude, OaqPeriod period = null, int distanceKm = -1, OaqType oaqType = null);

        /// <summary>
        /// This method will overwrite the former one with longitude and latitude
        /// </summary>
        Task<ApiResponse<OutdoorAirQualityData>> GetOutdoorAirQualityData(ApplianceID applianceID, OaqPeriod period = null, int distanceKm = -1, OaqType oaqType = null);

        /// <summary>
        /// Gets the latest relevant outdoor air quality value from different sources
        /// </summary>
        /// <returns>The relevant latest outdor air quality value. If Null, no data is available.</returns>
        Task<int?> GetLatestRelevantOutdoorAirQualityValue(ApplianceID applianceID);
        /// <summary>
        /// Reads the location stored for the appliance.
        /// </summary>
        Task<ApiResponse<Location>> GetApplianceGeoPosition(ApplianceID applianceID);

        /// <summary>
        /// Stores a location for the appliance that appliance-based lookups can use.
        /// </summary>
        Task<ApiResponse<Empty>> SetApplianceGeoPosition(ApplianceID applianceID, Location location);

        /// <summary>
        /// Removes the stored location; the response is typed as Location, not Empty.
        /// </summary>
        Task<ApiResponse<Location>> DeleteApplianceGeoPosition(ApplianceID applianceID);
    }
}
