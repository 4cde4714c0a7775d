/*
 * Models a robot message received over the socket. Besides the twin, telemetry and appliance data,
 * it can carry a cleaning session and a live map. The robot keeps its own copies of the
 * absent-value markers, and RobotTelemetry's defaults refer to them.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using System.ComponentModel;

namespace WellbeingMobile.Core.Models.Cloud.Socket 
{
    public class RobotSocketAppliance : ISocketAppliance
    {
        /// <summary>
        /// Same values as the purifier markers: Int32.MinValue for numbers and a fixed text for
        /// strings.
        /// </summary>
        [JsonIgnore] public const int MissingIntValue = Int32.MinValue;
        [JsonIgnore] public const string MissingStringValue = "MissingStringValue";
        public string PncId { get; set; }
        public string EventType { get; set; }

        public  RobotTwin Twin { get; set; }
        public RobotTelemetry Telemetry { get; set; }
        public ApplianceDataItem ApplianceData { get; set; }
        public RobotCleaningSession CleaningSession { get; set; }
        public RvcMapCleaningSession LiveMap { get; set; }
    }

    /// <summary>
    /// Populate fills an absent device id or RSSI with the markers, while an absent push message
    /// stays null.
    /// </summary>
    public class RobotTelemetry
    {
        [DefaultValue(RobotSocketAppliance.MissingStringValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string DeviceId { get; set; }

        [DefaultValue(RobotSocketAppliance.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int RSSI { get; set; }

        public RobotPushMessage RobotPushMessage { get; set; }
    }

    /// <summary>
    /// A pushed robot message, carrying a time, a type and a value, plus details in Information.
    /// </summary>
    public class RobotPushMessage
    {
        public DateTime Time { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public RobotPushMessageInformation Information { get; set; }
    }

    public class RobotPushMessageInformation
    {
        public string Id { get; set; }
        public DateTime Timestamp { get; set; }
        public int RobotConnectionId { get; set; }
        public string ServerInstanceId { get; set; }
    }
}
