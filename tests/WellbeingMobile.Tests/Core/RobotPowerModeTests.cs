using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using Xunit;

namespace WellbeingMobile.Tests.Core
{
    // P6: robot power modes between the app, legacy robots (Adaptive none/0, Eco 1, Power 2) and the cloud.
    public class RobotPowerModeTests
    {
        [Theory]
        [InlineData(null, false, WellbeingRobotPowerModes.Adaptive)]
        [InlineData(0, false, WellbeingRobotPowerModes.Adaptive)]
        [InlineData(1, false, WellbeingRobotPowerModes.Eco)]
        [InlineData(2, false, WellbeingRobotPowerModes.Power)]
        [InlineData(0, true, WellbeingRobotPowerModes.Adaptive)]
        [InlineData(1, true, WellbeingRobotPowerModes.Eco)]
        [InlineData(2, true, WellbeingRobotPowerModes.Regular)]
        [InlineData(3, true, WellbeingRobotPowerModes.Power)]
        public void RobotValue_ReadsAsAppModeAndIsWrittenBackUnchanged(int? robotValue, bool hasPowerLevels, WellbeingRobotPowerModes mode)
        {
            Assert.Equal(mode, RobotHelper.TransformPowerMode(robotValue, hasPowerLevels));
            // Legacy Adaptive is written as no value.
            var written = hasPowerLevels || mode != WellbeingRobotPowerModes.Adaptive ? robotValue : null;
            Assert.Equal(written, RobotHelper.TransformPowerMode((WellbeingRobotPowerModes?)mode, hasPowerLevels));
        }

        [Theory]
        [InlineData(WellbeingRobotPowerModes.Power, RobotPowerModes.Power)]
        [InlineData(WellbeingRobotPowerModes.Regular, RobotPowerModes.Regular)]
        [InlineData(WellbeingRobotPowerModes.Eco, RobotPowerModes.Eco)]
        [InlineData(WellbeingRobotPowerModes.Adaptive, RobotPowerModes.NotSet)]
        public void CloudMode_MatchesTheAppMode(WellbeingRobotPowerModes app, RobotPowerModes cloud)
        {
            Assert.Equal(cloud, RobotHelper.TransformPowerMode(app));
            // The cloud has no Adaptive; NotSet reads as Regular.
            Assert.Equal(app == WellbeingRobotPowerModes.Adaptive ? WellbeingRobotPowerModes.Regular : app, RobotHelper.TransformPowerMode(cloud));
        }

        [Fact]
        public void LegacyRobot_DefaultsToEcoAndKnowsOnlyAnEcoFlag()
        {
            Assert.Equal((WellbeingRobotPowerModes.Eco, 1), (RobotHelper.DefaultPowerMode(false), RobotHelper.DefaultPowerModeInt(false)));
            Assert.Equal((WellbeingRobotPowerModes.Regular, 2), (RobotHelper.DefaultPowerMode(true), RobotHelper.DefaultPowerModeInt(true)));
            // Regular has no legacy value and is written as Eco; the flag is on for Eco only and reads back as Eco or Power.
            Assert.Equal(1, RobotHelper.TransformPowerMode((WellbeingRobotPowerModes?)WellbeingRobotPowerModes.Regular, false));
            Assert.Equal((true, false), (RobotHelper.TransformPowerModeToEco(WellbeingRobotPowerModes.Eco), RobotHelper.TransformPowerModeToEco(WellbeingRobotPowerModes.Power)));
            Assert.Equal((WellbeingRobotPowerModes.Eco, WellbeingRobotPowerModes.Power), (RobotHelper.TransformPowerModeFromEco(true), RobotHelper.TransformPowerModeFromEco(false)));
        }
    }
}
