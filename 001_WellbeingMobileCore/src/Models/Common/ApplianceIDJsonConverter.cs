/*
 * Newtonsoft converter that maps ApplianceID to and from a JSON string. Reading accepts a string
 * token or steps over an object token. Any value that fails validation yields null instead of
 * throwing, and every other token kind also gives null. Writing emits the identifier's string.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WellbeingMobile.Core.Models.Common
{
    public class ApplianceIDJsonConverter : JsonConverter
    {
        public override bool CanRead { get { return true; } }

        public override bool CanWrite { get { return true; } }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ApplianceID);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.String)
            {
                var val = (string)reader.Value;
                try
                {
                    return ApplianceID.FromString(val);
                }
                catch (Exception)
                {
                    // Invalid identifiers are caught here, so one bad value does not abort
                    // deserializing the surrounding document.
                    return null;
                }
            }
            else if (reader.TokenType == JsonToken.StartObject)
            {
                var s = reader.Value;
                // Skip moves the reader past the whole object, so parsing continues after it
                // whatever the result.
                reader.Skip();
                try
                {
                    return ApplianceID.FromString((string)s);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return null;
        }
        public override void WriteJson(JsonWriter aWriter, object aValue, JsonSerializer aSerializer)
        {
            var str = aValue.ToString();
            // An empty or null ID is written as JSON null.
            if (!string.IsNullOrEmpty(str))
            {
                var token = JToken.FromObject(str);
                token.WriteTo(aWriter);
            }
            else
            {
                aWriter.WriteNull();
            }
        }
    }
}
