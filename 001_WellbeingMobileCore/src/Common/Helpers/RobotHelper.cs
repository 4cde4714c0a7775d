using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.Common.Helpers
{
    public static class RobotHelper
    {
        /// <summary>
        /// Returns the default power mode that should be picked according to whether the model has power levels.
        /// </summary>
        /// <param name="hasPowerLevels"></param>
        /// <returns></returns>
        public static WellbeingRobotPowerModes DefaultPowerMode(bool hasPowerLevels)
        {
            return hasPowerLevels ? WellbeingRobotPowerModes.Regular : WellbeingRobotPowerModes.Eco;
        }

        /// <summary>
        /// Integer form of DefaultPowerMode; the two must stay in step.
        /// </summary>
        public static int DefaultPowerModeInt(bool hasPowerLevels)
        {
            return hasPowerLevels ? (int)WellbeingRobotPowerModes.Regular : (int)WellbeingRobotPowerModes.Eco;
        }

        /// <summary>
        /// Returns the power mode string corresponding to the power mode int.
        /// </summary>
        /// <param name="powerMode"></param>
        /// <param name="hasPowerLevels"></param>
        /// <returns></returns>
        public static StringKey PowerModeText(this WellbeingRobotPowerModes powerMode, bool hasPowerLevels)
        {
            if (hasPowerLevels)
            {
                // Eco is shown as Silent here but as Silent Eco without power levels; every
                // unlisted mode reads as Adaptive.
                return powerMode switch
                {
                    WellbeingRobotPowerModes.Power => StringKey.RemoteCleaningModesPower,
                    WellbeingRobotPowerModes.Regular => StringKey.RemoteCleaningModesRegular,
                    WellbeingRobotPowerModes.Eco => StringKey.RemoteCleaningModesSilent,
                    _ => StringKey.RemoteCleaningModesAdaptive
                };
            }
            // Without power levels Regular is not expected, so it falls to the Adaptive text along
            // with Adaptive itself.
            return powerMode switch
            {
                WellbeingRobotPowerModes.Power => StringKey.RemoteCleaningModesPower,
                WellbeingRobotPowerModes.Eco => StringKey.RemoteCleaningModesSilentEco,
                _ => StringKey.RemoteCleaningModesAdaptive
            };
        }

        public static RobotModeIconTypes PowerModeIcon(WellbeingRobotPowerModes powerMode, bool hasPowerLevels)
        {
            if (hasPowerLevels)
            {
                return powerMode switch
                {
                    WellbeingRobotPowerModes.Adaptive => RobotModeIconTypes.Adaptive,
                    WellbeingRobotPowerModes.Power => RobotModeIconTypes.Power,
                    WellbeingRobotPowerModes.Regular => RobotModeIconTypes.Smart,
                    WellbeingRobotPowerModes.Eco => RobotModeIconTypes.Quiet,
                    _ => RobotModeIconTypes.None
                };
            }
            // Regular has no icon without power levels and gets None; Eco uses the Eco icon
            // instead of Quiet.
            return powerMode switch
            {
                WellbeingRobotPowerModes.Adaptive => RobotModeIconTypes.Adaptive,
                WellbeingRobotPowerModes.Power => RobotModeIconTypes.Power,
                WellbeingRobotPowerModes.Eco => RobotModeIconTypes.Eco,
                _ => RobotModeIconTypes.None
            };
        }

        /// <summary>
        /// Converts an int (without accessible enum) to the WellbeingRobotPowerMode enum.
        /// </summary>
        /// <param name="powerMode"></param>
        /// <param name="hasPowerLevels"></param>
        /// <returns></returns>
        public static WellbeingRobotPowerModes TransformPowerMode(int? powerMode, bool hasPowerLevels)
        {
            // A missing value is read as 0, which maps to Adaptive in both branches below.
            var power = powerMode ?? 0;

            // This is to handle legacy - before all robots had three power levels, we just had
            // Adaptive, Eco and Power - 0, 1 and 2. Adaptive will continue to just be 0 in the legacy
            // case, but the other two needed to be shifted up one to account for Regular mode. 
            // Additionally just before the feature was released a per-robot selection was discarded
            // in favor of a per model selection, so "hasPowerLevels" was added to account for the change.

            if (hasPowerLevels) return (WellbeingRobotPowerModes)power;

            // Legacy values are 0 Adaptive, 1 Eco and 2 Power; anything else, including 1 and
            // out-of-range numbers, falls through to Eco.
            if (power == 0) return WellbeingRobotPowerModes.Adaptive;

            return power == 2 ? WellbeingRobotPowerModes.Power : WellbeingRobotPowerModes.Eco;
        }

        /// <summary>
        /// Converts a nullable WellbeingRobotPowerMode enum into an int - no need to use the enum values
        /// since under the hood power modes are now dealt with differently.
        /// </summary>
        /// <param name="powerMode"></param>
        /// <param name="hasPowerLevels"></param>
        /// <returns></returns>
        public static int? TransformPowerMode(WellbeingRobotPowerModes? powerMode, bool hasPowerLevels)
        {
            // A null mode is treated as Adaptive, so without power levels null input yields null
            // output.
            var power = powerMode ?? WellbeingRobotPowerModes.Adaptive;

            if (hasPowerLevels) return (int)power;

            // In the legacy scheme Adaptive is stored as no value rather than 0, so this returns
            // null, not 0.
            if (power == WellbeingRobotPowerModes.Adaptive) return null;

            // Regular has no legacy slot and maps to 1 (Eco), so Regular read back without power
            // levels becomes Eco.
            return power == WellbeingRobotPowerModes.Power ? 2 : 1;
        }

        /// <summary>
        /// Adaptive and any unlisted mode become NotSet because the cloud enum has no Adaptive
        /// entry here.
        /// </summary>
        public static RobotPowerModes TransformPowerMode(WellbeingRobotPowerModes powerMode)
        {
            return powerMode switch
            {
                WellbeingRobotPowerModes.Power => RobotPowerModes.Power,
                WellbeingRobotPowerModes.Regular => RobotPowerModes.Regular,
                WellbeingRobotPowerModes.Eco => RobotPowerModes.Eco,
                _ => RobotPowerModes.NotSet
            };
        }

        /// <summary>
        /// NotSet and unknown cloud values fall back to Regular, so this is not the inverse of the
        /// method above for Adaptive.
        /// </summary>
        public static WellbeingRobotPowerModes TransformPowerMode(RobotPowerModes powerMode)
        {
            return powerMode switch
            {
                RobotPowerModes.Power => WellbeingRobotPowerModes.Power,
                RobotPowerModes.Regular => WellbeingRobotPowerModes.Regular,
                RobotPowerModes.Eco => WellbeingRobotPowerModes.Eco,
                _ => WellbeingRobotPowerModes.Regular
            };
        }

        public static bool TransformPowerModeToEco(WellbeingRobotPowerModes powerMode) => powerMode switch
        {
            WellbeingRobotPowerModes.Eco => true,
            _ => false
        };

        /// <summary>
        /// Not the inverse of TransformPowerModeToEco: non-eco always becomes Power, never Regular
        /// or Adaptive.
        /// </summary>
        public static WellbeingRobotPowerModes TransformPowerModeFromEco(bool ecoMode) => ecoMode ? WellbeingRobotPowerModes.Eco : WellbeingRobotPowerModes.Power;
    }
}
