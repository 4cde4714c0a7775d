/*
 * Holds a step's zone id and a JSON converter for ZoneRoomCategoryTypes. The converter reads
 * missing, blank or unparseable values as Other and writes the enum as its number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;

namespace WellbeingMobile.Core.Models.Cloud.Appliances.RobotInteractiveMaps
{
    public class Step
    {
        public String ZoneId { get; set; }
    }

    public class ZoneRoomCategoryTypesEnumConverter : Newtonsoft.Json.Converters.StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value is null || String.IsNullOrWhiteSpace(reader.Value.ToString()))
            {
                return ZoneRoomCategoryTypes.Other;
            }

            // Acts as a check before base.ReadJson does the conversion. Enum.TryParse also accepts
            // numeric strings such as "3".
            if (!Enum.TryParse<ZoneRoomCategoryTypes>(reader.Value.ToString().ToString(), out var category))
            {
                return ZoneRoomCategoryTypes.Other;
            }

            return base.ReadJson(reader, objectType, existingValue, serializer);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (Enum.TryParse<ZoneRoomCategoryTypes>(value.ToString(), out var category))
            {
                // For example, the member whose value is 2 is written as the number 2 rather than
                // as its name.
                Newtonsoft.Json.Linq.JToken t = Newtonsoft.Json.Linq.JToken.FromObject((int)category);
                t.WriteTo(writer);
            }
        }
    }
}
