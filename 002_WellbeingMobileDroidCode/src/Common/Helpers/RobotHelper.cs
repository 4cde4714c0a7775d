/*
 * Maps a robot's colour to fixed integers, a RobotColor value or an accent colour, and also picks
 * an integer for the power-mode icon. The colour arrives either as a string on ApplianceInfo or as
 * a RobotColor value. GetRobotColor turns the upper-cased string into a RobotColor, and
 * GetRobotColorHex builds on that result. GetRobotThumbnailResource switches on the same strings
 * by itself, so the two string tables must be kept in step. A null ApplianceInfo or Colour, or any
 * unlisted string, ends up as ShaleGrey.
 */
using WellbeingMobile.Core.Models.Cloud.Appliances;
using Android.Graphics;

namespace WellbeingMobile.Droid.Code.Common.Helpers
{
    public class RobotHelper
    {
        public static int GetRobotThumbnailResource(ApplianceInfo applianceInfo)
        {
            // Upper-casing makes the match case-insensitive, so "spaceteal" and "SpaceTeal" give
            // the same result.
            var colour = applianceInfo?.Colour?.ToUpper();

            var imageResource = colour switch
            {
                "SHALEGREY" => 2131165571,
                "DARKGOLD" => 2131165568,
                "INDIGOBLUE" => 2131165569,
                "MAHOGANY" => 2131165570,
                "SPACETEAL" => 2131165573,
                "BRIGHTSILVER" => 2131165567,
                "SOFTSAND" => 2131165572,
                "SOFTWHIE" => 2131165574,
                _ => 2131165571
            };

            return imageResource;
        }

        public static int GetRobotImageResource(RobotColor robotColor)
        {
            // Takes the enum directly instead of a string; any undefined value falls back to the
            // ShaleGrey entry.
            var imageResource = robotColor switch
            {
                RobotColor.ShaleGrey => 2131165543,
                RobotColor.DarkGold => 2131165525,
                RobotColor.IndigoBlue => 2131165532,
                RobotColor.MahoganyBronze => 2131165536,
                RobotColor.SpaceTeal => 2131165547,
                RobotColor.BrightSilver => 2131165523,
                RobotColor.SoftSand => 2131165546,
                RobotColor.White => 2131165550,
                _ => 2131165543
            };

            return imageResource;
        }

        public static RobotColor GetRobotColor(ApplianceInfo applianceInfo)
        {
            string colour = applianceInfo?.Colour?.ToUpper();
            // The key is MAHOGANY while the enum value is MahoganyBronze; the string is matched
            // exactly as written.
            var robotColor = colour switch
            {
                "SHALEGREY" => RobotColor.ShaleGrey,
                "DARKGOLD" => RobotColor.DarkGold,
                "INDIGOBLUE" => RobotColor.IndigoBlue,
                "MAHOGANY" => RobotColor.MahoganyBronze,
                "SPACETEAL" => RobotColor.SpaceTeal,
                "BRIGHTSILVER" => RobotColor.BrightSilver,
                "SOFTSAND" => RobotColor.SoftSand,
                "SOFTWHIE" => RobotColor.White,
                _ => RobotColor.ShaleGrey
            };

            return robotColor;
        }

        public static Color GetRobotColorHex(ApplianceInfo applianceInfo)
        {
            var colors = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<Core.Models.IColors>();
            // Resolves IColors on each call and returns the Android Color parsed from the matching
            // robot entry. A string that cannot be parsed becomes white.
            var robotColor = GetRobotColor(applianceInfo) switch
            {
                RobotColor.ShaleGrey => colors.RobotShaleGrey,
                RobotColor.DarkGold => colors.RobotDarkGold,
                RobotColor.IndigoBlue => colors.RobotIndigoBlue,
                RobotColor.MahoganyBronze => colors.RobotMahoganyBronze,
                RobotColor.SpaceTeal => colors.RobotSpaceTeal,
                RobotColor.BrightSilver => colors.RobotBrightSilver,
                RobotColor.SoftSand => colors.RobotSoftSand,
                RobotColor.White => colors.RobotWhite,
                _ => colors.RobotShaleGrey
            };

            return Util.ConvertAppColorToAndroidColor(robotColor);
        }

        /// <summary>
        /// Only Adaptive has a separate icon for robots with power levels; unlisted modes share the
        /// Eco icon.
        /// </summary>
        public static int GetPowerModeIcon(Core.Models.Appliances.WellbeingRobotPowerModes mode, bool hasPowerLevels)
        {
            // Example: Adaptive with hasPowerLevels true returns the first constant, and with
            // false the second. Power has its own value, while Eco and any other mode share one.
            var imageResource = mode switch
            {
                Core.Models.Appliances.WellbeingRobotPowerModes.Adaptive => hasPowerLevels ? 2131165541 : 2131165528,
                Core.Models.Appliances.WellbeingRobotPowerModes.Power => 2131165545,
                Core.Models.Appliances.WellbeingRobotPowerModes.Eco => 2131165540,
                _ => 2131165540
            };

            return imageResource;
        }
    }
}
