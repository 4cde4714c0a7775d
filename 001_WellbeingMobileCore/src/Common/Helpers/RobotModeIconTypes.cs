/*
 * Icon choices for robot modes, from named modes to numbered mode and timer icons; None is zero
 * and the default.
 */
namespace WellbeingMobile.Core.Common.Helpers
{
    public enum RobotModeIconTypes
    {
        None,
        Power,
        Eco,
        Smart,
        Quiet,
        Adaptive,
        Mode1Icon,
        Mode2Icon,
        Mode3Icon,
        Mode4Icon,
        ModeTimerIcon
    }
}
