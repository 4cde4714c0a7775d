/*
 * Purifier states, numbered from zero in declared order with Unknown at zero. The list mixes
 * general, power, connectivity, firmware and Error-prefixed states, so inserting a member shifts
 * all later values.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum PurifierState
    {
        Unknown,
        Normal,
        Unavailable,
        Error,
        WaitingForConnectionAfterOnboarding,
        ConnectionAfterOnboardingTimeout,
        UpdatingFirmware,
        On,
        Off,
        Standby,
        TurningOn,
        Loading,
        Disconnected,
        Unreachable,
        NoSignal,
        Failure,
        Fault,
        PmTooHigh,
        APFOnLifeRemained,
        ErrorAPF,
        ErrorConnectivity,
        ErrorOther,
        ErrorPmTooHigh,
        ErrorRestricted,
        ErrorUnknown
    }
}
