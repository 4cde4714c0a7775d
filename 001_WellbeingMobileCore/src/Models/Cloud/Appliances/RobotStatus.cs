/*
 * Models a robot vacuum's reported status and the Json.NET converters that make its enum fields
 * tolerant of blank values. RobotStatus extends RobotErrorCommon with name, status, battery,
 * firmware, schedule and settings; Language and PowerMode get fixed defaults when the JSON lacks
 * them. Each of the four converters maps a null, empty or whitespace token to the NotSet member of
 * one enum and passes anything else to StringEnumConverter. PowerModesEnumConverter also writes
 * power modes as integers, with NotSet becoming null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using WellbeingMobile.Core.Models.Cloud.Socket;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class RobotCapabilities
    {
        /// <summary>
        /// Typed as object, so Json.NET keeps each capability as whatever raw token it finds, such
        /// as a JObject, JArray or JValue, or null when the key is absent.
        /// </summary>
        public object DisabledAvoidZones { get; set; }
        public object InteractiveMap { get; set; }
        public object PowerLevels { get; set; }
        public object EcoMode { get; set; }
        public object MultipleScheduledCleaningsPerDay { get; set; }
    }

    public class RobotErrorMessage
    {
        public StringKey Message { get; set; }
        public StringKey Description { get; set; }
        public bool ShowCallToAction { get; set; }
    }
    
    public class ErrorMessage
    {
        public int UserErrorID { get; set; }
        public int InternalErrorID { get; set; }
    }

    public class ErrorMessages
    {
        public List<ErrorMessage> Messages { get; set; }
    }

    public class RobotStatus : RobotErrorCommon, IApplianceTwin
    {
        public string RobotName { get; set; }
        
        [JsonProperty("robotStatus")]
        public Status Status { get; set; }
        
        public BatteryStatus  BatteryStatus { get; set; }
        
        public string FirmwareVersion { get; set; }
        public List<string> AvailableLanguages { get; set; }
        public RobotCapabilities Capabilities { get; set; }
        public RobotSchedule Schedule { get; set; }
        public bool? EcoMode { get; set; }
        
        /// <summary>
        /// A missing language key yields the literal "MissingStringValue", which callers can test
        /// for instead of null.
        /// </summary>
        [DefaultValue("MissingStringValue")]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)] 
        public string Language { get; set; }
        public bool? Mute { get; set; }
        [DefaultValue(RobotPowerModes.NotSet)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public RobotPowerModes PowerMode { get; set; }
    }

    public class BatteryStatusEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // JSON null gives a null reader value, while an empty or whitespace string would
            // otherwise reach the base converter, which cannot map it to a member. Each converter
            // returns its own fixed enum, so it must be attached only to properties of that enum
            // type.
            if (reader.Value == null || string.IsNullOrWhiteSpace(reader.Value.ToString()))
                return BatteryStatus.NotSet;
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }
    
    public class StatusEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null || string.IsNullOrWhiteSpace(reader.Value.ToString()))
                return Status.NotSet;
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }

    public class DustbinEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null || string.IsNullOrWhiteSpace(reader.Value.ToString()))
                return Dustbin.NotSet;
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
    }
    
    public class PowerModesEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null || string.IsNullOrWhiteSpace(reader.Value.ToString()))
                return RobotPowerModes.NotSet;
            return base.ReadJson(reader, objectType, existingValue, serializer);
        }
        
        /// <summary>
        /// Writes null for NotSet, and nothing when the value does not parse as a
        /// RobotPowerModes.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // value.ToString() gives the member name, or digits for an undefined value, and
            // TryParse accepts both, so any RobotPowerModes value parses back.
            if (Enum.TryParse(value.ToString(), out RobotPowerModes robotPowerMode))
            {
                if (robotPowerMode == RobotPowerModes.NotSet)
                {
                    writer.WriteNull();
                    return;
                }
                // Writes the underlying number: a member backed by 2 goes out as 2, not as the
                // name the base StringEnumConverter would write.
                var jt = JToken.FromObject((int)robotPowerMode);
                jt.WriteTo(writer);
            }
        }
    }
}
