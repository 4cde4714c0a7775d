/*
 * App lifecycle states; Foreground is zero, the default value.
 */
namespace WellbeingMobile.Core.Models
{
    public enum AppStates
    {
        Foreground,
        Background,
        Resuming,
        Terminated
    }
}
