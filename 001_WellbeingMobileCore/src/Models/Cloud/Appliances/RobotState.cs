/*
 * Robot display states, numbered from zero with Unknown first. The list spans cleaning, how
 * recently it cleaned, returning, pitstop, firmware, onboarding, washing, tank and several error
 * states, so adding a member anywhere but the end shifts later numeric values.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum RobotState
    {
        Unknown,
        Cleaning,
        SpotCleaning,
        JustCleaned,
        RecentlyCleaned,
        CleanedLongTimeAgo,
        NeverUsed,
        Return,
        Paused,
        Pitstop,
        ReturnforPitstop,
        FirmwareUpgrade,
        Unavailable,
        Error,
        WaitingForConnectionAfterOnboarding,
        ConnectionAfterOnboardingTimeout,
        Idle,
        Running,
        Pause,
        Dry,
        Washing,
        WashingFinished,
        TankEmpty,
        WaterEmpty,
        ChargingError,
        ConnectionNeeded,
        AssociationReq,
        ErrorMotor,
        ErrorWifi,
        FatalError,
        WheelsBlocked,
        WatchWizard,
        WizardPort
    }
}
