/*
 * How a cleaning session ended, from success variants to crashes, power events, user abort and
 * critical battery. None is zero and Unknown is two.
 */
namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public enum CleaningSessionCompletion
    {
        None,
        CleaningFinishedSuccessful,
        Unknown,
        EndedUnknownResult,
        EndedNotFindingCharger,
        RvcMainCrash,
        RobotPowerDown,
        RobotPowerUp,
        Error,
        CleaningFinishedSuccessfulInCharger,
        CleaningFinishedSuccessfulInStartPose,
        AbortedByUser,
        EndedWhileCleaning_BatteryCriticalLow,
        EndedWhilePaused_BatteryCriticalLow
    }
}
