/*
 * Declares push-notification calls that register or unregister a device handle and read or write
 * notification tags. Each tag call has an overload that takes an ApplianceID and one that does
 * not.
 */
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Every call returns its outcome wrapped in ApiResponse.
    /// </summary>
    public interface ICloudPushNotificationService
    {
        Task<ApiResponse<Empty>> Register(string handle);


        Task<ApiResponse<Empty>> UnRegister(string handle);

        Task<ApiResponse<NotificationTagTextList>> NotificationTags();

        Task<ApiResponse<NotificationTagTextList>> NotificationTags(ApplianceID applianceID);

        Task<ApiResponse<Empty>> NotificationTag(NotificationTagList items);

        Task<ApiResponse<Empty>> NotificationTag(ApplianceID applianceID, NotificationTagList items);
    }
}
