/*
 * Firmware versions reported for an appliance. IsNewFirmwareAvailable is a plain string
 * inequality, so any difference counts, and it is left out of JSON.
 */
using Newtonsoft.Json;

namespace WellbeingMobile.Core.Models.Firmware
{
    public class ApplianceFirmwareVersion
    {
        public string CurrentVersion { get; set; }
        public string LatestVersion { get; set; }
        public string LatestFirmawareId { get; set; }
        public FirmawareStateValues FirmawareState { get; set; }

        [JsonIgnore]
        public bool IsNewFirmwareAvailable => CurrentVersion != LatestVersion;
    }
}
