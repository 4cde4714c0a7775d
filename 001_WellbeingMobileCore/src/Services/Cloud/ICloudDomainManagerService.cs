using System;
using System.Threading.Tasks;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Domains;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Manages the user's domain and the appliances registered in it; ApplianceNameChanged reports
    /// renames to listeners.
    /// </summary>
    public interface ICloudDomainManagerService
    {
        /// <summary>
        /// Occurs when the appliance changes its name.
        /// </summary>
        event EventHandler<ApplianceNameChangedEventArgs> ApplianceNameChanged;

        /// <summary>
        /// Gets a list of all appliances fot the current user
        /// </summary>
        /// <returns> The Response of a list of all Appliances.</returns>
        Task<ApiResponse<ApplianceList>> GetAppliances();

        /// <summary>
        /// Gets a specified appliance.
        /// </summary>
        /// <param name="anApplianceID"> An appliance ID. </param>
        Task<ApiResponse<ApplianceListItem>> GetAppliance(ApplianceID anApplianceID);

        /// <summary>
        /// Creates a new appliance for the current user
        /// </summary>
        /// <returns> The Response.</returns>
        /// <param name="someApplianceData"> The appliance data.</param>
        Task<ApiResponse<Empty>> AddAppliance(RegisterApplianceRequest someApplianceData);

        /// <summary>
        /// Sets the name of the appliance for the current user.
        /// </summary>
        /// <returns> The Response.</returns>
        /// <param name="anApplianceID"> An appliance ID.</param>
        /// <param name="anApplianceName"> An appliance name.</param>
        /// <param name="timeZoneStandardName">App Time Zone</param>
        Task<ApiResponse<Empty>> UpdateAppliance(ApplianceID anApplianceID, string anApplianceName, string timeZoneStandardName = null);

        /// <summary>
        /// Deletes an appliance
        /// </summary>
        /// <returns> The Response.</returns>
        /// <param name="anApplianceID"> An appliance ID.</param>
        Task<ApiResponse<Empty>> DeleteAppliance(ApplianceID anApplianceID);


        /// <summary>
        /// Gets the certificate issued by the Cloud
        /// </summary>
        Task<ApiResponse<CertificateData>> GetApplianceCertificate(ApplianceID anApplianceID);

        /// <summary>
        /// Gets the random hash assigned by the Cloud
        /// </summary>
        Task<ApiResponse<RandomHash>> GetRandomHash(ApplianceID anApplianceID);

        /// <summary>
        /// Get information about the current user's domain
        /// </summary>
        /// <returns>The domain.</returns>
        Task<ApiResponse<Domain>> GetDomain();

        /// <summary>
        /// Create a new domain for the logged in user
        /// </summary>
        Task<ApiResponse<Empty>> CreateDomain();

        /// <summary>
        /// Delete the domain for the current user
        /// </summary>
        Task<ApiResponse<Empty>> DeleteDomain();

        /// <summary>
        /// Returns a bool result for the time-zone check of the given appliance instead of an
        /// ApiResponse.
        /// </summary>
        Task<bool> UpdateApplianceTimeZoneIfNeeded(ApplianceID applianceID);
    }
}
