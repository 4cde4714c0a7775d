/*
 * Models a purifier message received over the socket. It holds the appliance id, the event type,
 * the twin with its desired and reported properties, telemetry readings and appliance data. The
 * class is generic over the reported-state type, and Convert re-types an instance, for example
 * after the concrete model is known. The shared constants are the markers that Populate puts into
 * members missing from the JSON.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using System.ComponentModel;

using ApplianceID = WellbeingMobile.Core.Models.Common.ApplianceID;

namespace WellbeingMobile.Core.Models.Cloud.Socket 
{
    public class PurifierSocketApplianceConstants
    {
        /// <summary>
        /// Marker for an absent number, chosen as the lowest int value.
        /// </summary>
        public const int MissingIntValue = Int32.MinValue;

        /// <summary>
        /// Marker for an absent string. Comparing against it tells an unsent field apart from a
        /// sent one.
        /// </summary>
        public const string MissingStringValue = "MissingStringValue";
    }


    public class PurifierSocketAppliance<T> : ISocketAppliance where T: IPurifierReported
    {
        public string PncId { get; set; }

        public string EventType { get; set; }

        public PurifierTwin<T> Twin { get; set; }
        public PurifierTelemetry Telemetry { get; set; }

        public ApplianceDataItem ApplianceData { get; set; }

        /// <summary>
        /// Builds a new instance typed to TB. Id, event type, telemetry and appliance data are
        /// copied by reference, and the twin and properties objects are rebuilt. A null Twin or
        /// null Properties stays null. The reported state is cast with "as", so a type mismatch
        /// gives null instead of throwing. For example, converting to PureA7Reported keeps a
        /// PureA5Reported, because A5 derives from A7. Converting that same object to
        /// PureA9Reported yields a null Reported while every other field is kept.
        /// </summary>
        public PurifierSocketAppliance<TB> Convert<TB>() where TB : class, IPurifierReported
        {
            PurifierSocketAppliance<TB> ret = new PurifierSocketAppliance<TB>
            {
                PncId = PncId,
                EventType = EventType,
                Telemetry = Telemetry,
                ApplianceData = ApplianceData,
                Twin =
                    Twin != null
                        ? new PurifierTwin<TB>
                        {
                            ConnectionState = Twin.ConnectionState,
                            DeviceId = Twin.DeviceId,
                            Status = Twin.Status,
                            Properties = Twin.Properties != null
                                ? new PurifierProperties<TB>
                                {
                                    Desired = Twin.Properties.Desired,
                                    Reported =
                                        Twin.Properties.Reported as TB
                                }
                                : null
                        }
                        : null
            };
            return ret;
        }
    }

    /// <summary>
    /// Telemetry readings, each filled with a marker when absent from the JSON. ECO2 appears here
    /// but not in the reported state.
    /// </summary>
    public class PurifierTelemetry
    {
        [DefaultValue(PurifierSocketApplianceConstants.MissingStringValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public string DeviceId { get; set; }

        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int RSSI { get; set; }

        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int PM10 { get; set; }

        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int PM2_5 { get; set; }

        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int PM1 { get; set; }

        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int EnvLightLvl { get; set; }

        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int Humidity { get; set; }

        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public decimal Temp { get; set; }

        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int CO2 { get; set; }

        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int ECO2 { get; set; }

        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int TVOC { get; set; }
    }

    /// <summary>
    /// Generic over the reported-state type so that Convert can re-type Properties.
    /// </summary>
    public class PurifierTwin<T> where T:IPurifierReported
    {
        public string DeviceId { get; set; }
        public PurifierProperties<T> Properties { get; set; }
        public string Status { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public ConnectionState? ConnectionState { get; set; }
    }

    public class PurifierProperties<T> where T:IPurifierReported
    {
        public PurifierDesired Desired { get; set; }

        public T Reported { get; set; }
    }

    /// <summary>
    /// Desired settings. The JSON key "$metadata" maps to Metadata.
    /// </summary>
    public class PurifierDesired
    {
        public string TimeZoneStandardName { get; set; }
        public PurifierConfig Config { get; set; }
        [JsonProperty("$metadata")]
        public PurifierMetadata Metadata { get; set; }

        /// <summary>
        /// With no DefaultValue attribute, an absent work mode is left at the enum's zero value.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public PurifierWorkMode Workmode { get; set; }

        /// <summary>
        /// An absent fan speed reads as Int32.MinValue.
        /// </summary>
        [DefaultValue(PurifierSocketApplianceConstants.MissingIntValue)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int FanSpeed { get; set; }
    }

    public class PurifierConfig
    {
        public bool ClientSocket { get; set; }
        public DateTime SocketStreamExpires { get; set; }
        public int TelemetryOnChangeMinPeriod { get; set; }

    }



}
