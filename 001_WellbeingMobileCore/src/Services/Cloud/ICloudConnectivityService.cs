/*
 * Declares the cloud calls for reading and changing an appliance's twin state, sending commands to
 * it and getting its connection info. The twin type is chosen by a type argument, and all results
 * come back wrapped in ApiResponse.
 */
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    public interface ICloudConnectivityService
    {
        /// <summary>
        /// Generic read: the caller picks any class implementing IApplianceTwin as the status type.
        /// </summary>
        Task<ApiResponse<ApplianceStatus<ApplianceT>>> GetApplianceStatus<ApplianceT>(ApplianceID anApplianceID) where ApplianceT : class, IApplianceTwin;

        Task<ApiResponse<ApplianceStatus<ApplianceT>>> GetPurifierStatus<ApplianceT>(ApplianceID anApplianceID)
            where ApplianceT : PurifierStatus;

        Task<ApiResponse<ApplianceStatus<RobotStatus>>> GetRobotStatus(ApplianceID anApplianceID);

        /// <summary>
        /// Sends an IRequestData payload and returns the status typed as ApplianceT, so callers
        /// supply both type arguments.
        /// </summary>
        Task<ApiResponse<ApplianceStatus<ApplianceT>>> UpdateApplianceTwin<ApplianceT, T> (ApplianceID anApplianceID, T someData)
            where ApplianceT : class, IApplianceTwin
            where T : class, IRequestData;
        /// <summary>
        /// Unlike UpdateApplianceTwin, the status type here is fixed, so only the payload type is
        /// given.
        /// </summary>
        Task<ApiResponse<ApplianceStatus<PurifierStatus>>> UpdateHimalayaTwin<T>(ApplianceID anApplianceID, T someData) where T : class, IRequestData;
        Task<ApiResponse<ApplianceStatus<RobotStatus>>> UpdateRobotTwin<T>(ApplianceID anApplianceID, T someData) where T : class, IRequestData;


        /// <summary>
        /// Sends a datagram to an appliance
        /// </summary>
        Task<ApiResponse<Empty>> SendCommand<T>(ApplianceID anApplianceID, T someData, string handler = null) where T : class, IApplianceApiCommand;

        /// <summary>
        /// Asynchronously obtains a certificiate, apiKey and URL for a appliance
        /// </summary>
        Task<ApiResponse<ApplianceInfo>> GetApplianceInfo(ApplianceID anApplianceID);
    }
}
