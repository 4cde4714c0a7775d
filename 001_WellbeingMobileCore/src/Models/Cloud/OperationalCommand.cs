/*
 * Holds only one command, DisableSchedule, which is value zero.
 */
namespace WellbeingMobile.Core.Models.Cloud
{
    public enum OperationalCommand
    {
        DisableSchedule
    }
}
