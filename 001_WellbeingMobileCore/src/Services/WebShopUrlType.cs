/*
 * Names the kinds of web shop URL, such as profile, device info and filter states.
 */
namespace WellbeingMobile.Core.Services
{
    public enum WebShopUrlType
    {
        Profile,
        DeviceInfo,
        Notification,
        PushView,
        FilterLow,
        FilterEmpty,
        FilterExtendedView
    }
}
