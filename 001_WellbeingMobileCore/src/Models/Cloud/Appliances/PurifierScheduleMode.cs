/*
 * Schedule modes; Manual is zero, so it is the default.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum PurifierScheduleMode
    {
        Manual,
        Smart
    }
}
