using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Reads cloud health-check information, which is separate from the appliance and account
    /// calls.
    /// </summary>
    public interface ICloudDeltaInformationService
    {
        /// <summary>
        /// Returns a list of HealthCheck services from the Cloud.
        /// </summary>
        /// <returns>The HealthCheck services.</returns>
        Task<ApiResponse<Models.Cloud.DeltaInformationService.HealthChecks>> GetHealthChecks();
    }
}
