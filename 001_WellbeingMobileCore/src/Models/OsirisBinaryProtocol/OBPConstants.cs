/*
 * Fixed values for the appliance link: TCP and UDP ports, the header magic and 24-byte header
 * size, the largest accepted payload, onboarding flags and the accepted protocol versions.
 */
namespace WellbeingMobile.Core.Models.OsirisBinaryProtocol
{
    public static class OBPConstants
    {
        /// <summary>
        /// Read once from WELLBEING_APPLIANCE_ADDRESS, with a built-in fallback.
        /// </summary>
        public static readonly string HotSpotAddress = System.Environment.GetEnvironmentVariable("WELLBEING_APPLIANCE_ADDRESS") ?? "192.168.6.1";
        public const int TcpPort = 3002;
        public const uint Magic = 0x1CCBA4A;
        public const int HeaderLength = 24;
        public const int MaxPayloadLength = 100000;
        public const int RobotUdpListenPort = 3000;

        public const uint LongOnboardingFlag = 0;
        public const uint ShortOnboardingFlag = 1;
        public const uint LongSetWiFiFlag = 2;
        public const uint ShortSetWiFiFlag = 3;
        public static OBPVersion[] SupportedOBPVersions =
        {
            new OBPVersion(2019041001),
            new OBPVersion(2016100701)
        };
    }
}
