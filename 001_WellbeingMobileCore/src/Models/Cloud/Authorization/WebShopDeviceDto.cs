/*
 * Carries a device code, a PNC ID and URL strings for device info, notifications, push views,
 * extended filter views and two filter feeds.
 */
namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class WebShopDeviceDto
    {
        public string DeviceCode { get; set; }
        public string PncId { get; set; }
        public string DeviceInfoURL { get; set; }
        public string NotificationURL { get; set; }
        public string PushViewURL { get; set; }
        public string FilterExtendedViewURL { get; set; }
        public string Filter_0_FeedURL { get; set; }
        public string Filter_5_FeedURL { get; set; }
    }
}
