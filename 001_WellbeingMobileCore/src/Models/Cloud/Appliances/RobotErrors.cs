/*
 * Robot error bit flags on a long base, one bit each from bit 0 to bit 53, so a single error value
 * can carry several at once.
 */
using System;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    [Flags]
    public enum RobotErrors : long
    {
        None = 0L,
        MissingBattery = 1L,
        /// <summary>
        /// Flags combine and are tested with bitwise operations. For example, LeftMotorStuck |
        /// RightMotorStuck is 2 | 4 = 6, and HasFlag(LeftMotorStuck) on 6 is true.
        /// </summary>
        LeftMotorStuck = 1L << 1,
        RightMotorStuck = 1L << 2,
        RollerBrushStuck = 1L << 3,
        RobotStuckCantUntangle = 1L << 4,
        ClearingCameraFailed1 = 1L << 5,
        ClearingCameraFailed2 = 1L << 6,
        ChargerUnderVoltage = 1L << 7,
        ChargerOverVoltage = 1L << 8,
        NavigationBoardNotStarting = 1L << 9,
        NavigationBoardNoHeartbeat = 1L << 10,
        UnableToChargeCellUnavailable = 1L << 11,
        UnableToChargeLowTimeout = 1L << 12,
        UnableToChargeNormalTimeout = 1L << 13,
        BatteryVoltageDifference = 1L << 14,
        ChargingOverTemperature = 1L << 15,
        UIBoardNoHeartbeat = 1L << 16,
        ProductionDataInvalid = 1L << 17,
        TooMuchSlipping = 1L << 18,
        SideBrushStuck = 1L << 19,
        NavigationBoardNoInternalHeartbeat = 1L << 20,
        ChargerTooWeak = 1L << 21,
        SoftwareUpgradeFailed = 1L << 22,
        ModeWrongProtocolVersion = 1L << 23,
        NeedsService = 1L << 24,
        LaserSupervision = 1L << 25,
        RampupTimeout = 1L << 26,
        WatchdogReset = 1L << 27,
        RobotStuckUntangleFails = 1L << 28,
        LeftLaserShouldBeOff = 1L << 29,
        RightLaserShouldBeOff = 1L << 30,
        LeftLaserIntensityTooHigh = 1L << 31,
        RightLaserIntensityTooHigh = 1L << 32,
        LeftLaserPulseTooLong = 1L << 33,
        RightLaserPulseTooLong = 1L << 34,
        LeftLaserFrequencyTooHigh = 1L << 35,
        RightLaserFrequencyTooHigh = 1L << 36,
        LeftLaserFrequencyTooLow = 1L << 37,
        RightLaserFrequencyTooLow = 1L << 38,
        LeftLaserIntensityTooLow = 1L << 39,
        RightLaserIntensityTooLow = 1L << 40,
        MainAssertion = 1L << 41,
        DebProgrammingError = 1L << 42,
        DebLaserSupervision = 1L << 43,
        DebRampupTimeout = 1L << 44,
        DebSpeedTimeout = 1L << 45,
        DebWatchdogTimeout = 1L << 46,
        DebNavRobotLost = 1L << 47,
        BatteryCriticallyCold = 1L << 48,
        BatteryCriticallyHot = 1L << 49,
        NavigationInternalNoHeartbeat = 1L << 50,
        DustbinOut = 1L << 51,
        /// <summary>
        /// Unknown and NotDefined are ordinary bits too, so either can appear alongside other
        /// flags. The next free bit is 1L &lt;&lt; 54.
        /// </summary>
        Unknown = 1L << 52,
        NotDefined = 1L << 53
    }
}
