/*
 * Models the cloud activity feed, where the shape of each entry's payload depends on its
 * FeedDataType. FeedItemDataConverter reads an entry in two passes: first into a plain FeedItem to
 * learn the type, then into the subclass paired with that type, whose Data property receives the
 * matching payload class. FeedItem.GetData goes the other way, casting the instance to that same
 * subclass, so both switches must pair each type with the same subclass. Unlisted types come back
 * as a bare FeedItem with no payload.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Feed
{
    /// <summary>
    /// Response wrapper; each element of FeedItemResponseDetailDTOs is one feed entry.
    /// </summary>
    public class FeedItems : IResponseData
    {
        public List<FeedItem> FeedItemResponseDetailDTOs { get; set; }
    }

    /// <summary>
    /// Base entry with the fields every feed kind shares; each subclass below adds one typed Data
    /// property.
    /// </summary>
    public class FeedItem : MvvmMobile.Core.ViewModel.IPayload
    {
        public string Id { get; set; }

        public FeedDataType FeedDataType { get; set; }

        public DateTime CreatedAtUTC { get; set; }

        /// <summary>
        /// Casts this instance to the subclass paired with its FeedDataType and returns its Data. A
        /// bare FeedItem whose FeedDataType is RVCLastWeekCleanedArea fails the cast and gives
        /// null; so do unlisted types and a Data that was never set. Callers get the FeedItemData
        /// base type and cast it to the payload class.
        /// </summary>
        public FeedItemData GetData()
        {
            switch (FeedDataType) {
                case FeedDataType.RVCLastWeekCleanedArea:
                    return (this as FeedItemRVCLastWeekCleanedArea)?.Data;

                case FeedDataType.Push_DustbinStatus_DustbinFull:
                    return (this as FeedItemPushDustbinStatusDustbinFull)?.Data;

                case FeedDataType.HimalayaLastWeekAirJobDone:
                    return (this as FeedItemHimalayaLastWeekAirJobDone)?.Data;

                case FeedDataType.AspenLastWeekAirJobDone:
                    return (this as FeedItemAspenLastWeekAirJobDone)?.Data;

                case FeedDataType.Push_Filterlife1AspenMsg1:
                    return (this as FeedItemPushAspenParticleLowFilterLife)?.Data;

                case FeedDataType.Push_Filterlife1AspenMsg2:
                    return (this as FeedItemPushAspenParticleEmptyFilterLife)?.Data;

                case FeedDataType.Push_Filterlife2AspenMsg1:
                    return (this as FeedItemPushAspenOdorLowFilterLife)?.Data;

                case FeedDataType.Push_Filterlife2AspenMsg2:
                    return (this as FeedItemPushAspenOdorEmptyFilterLife)?.Data;

                case FeedDataType.Push_FilterlifeMsg1:
                    return (this as FeedItemPushHimalayaLowFilterLife)?.Data;

                case FeedDataType.Push_FilterlifeMsg2:
                    return (this as FeedItemPushHimalayaEmptyFilterLife)?.Data;

                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Each subclass pairs one FeedDataType with its payload class; the converter creates it and
    /// the JSON fills Data.
    /// </summary>
    public class FeedItemRVCLastWeekCleanedArea : FeedItem
    {
        public RVCLastWeekCleanedArea Data { get; set; }
    }

    public class FeedItemPushDustbinStatusDustbinFull : FeedItem
    {
        public PushDustbinStatusDustbinFull Data { get; set; }
    }

    public class FeedItemHimalayaLastWeekAirJobDone : FeedItem
    {
        public HimalayaLastWeekAirJobDone Data { get; set; }
    }

    public class FeedItemAspenLastWeekAirJobDone : FeedItem
    {
        public AspenLastWeekAirJobDone Data { get; set; }
    }

    public class FeedItemPushAspenParticleLowFilterLife : FeedItem
    {
        public PushAspenParticleLowFilterLife Data { get; set; }
    }

    public class FeedItemPushAspenParticleEmptyFilterLife : FeedItem
    {
        public PushAspenParticleEmptyFilterLife Data { get; set; }
    }

    public class FeedItemPushAspenOdorLowFilterLife : FeedItem
    {
        public PushAspenOdorLowFilterLife Data { get; set; }
    }

    public class FeedItemPushAspenOdorEmptyFilterLife : FeedItem
    {
        public PushAspenOdorEmptyFilterLife Data { get; set; }
    }

    public class FeedItemPushHimalayaLowFilterLife : FeedItem
    {
        public PushHimalayaLowFilterLife Data { get; set; }
    }

    public class FeedItemPushHimalayaEmptyFilterLife : FeedItem
    {
        public PushHimalayaEmptyFilterLife Data { get; set; }
    }

    /// <summary>
    /// Base of every feed payload: the appliance the entry refers to, read from the PncId field.
    /// </summary>
    public class FeedItemData
    {
        public ApplianceID PncId { get; set; }
    }

    /// <summary>
    /// Weekly robot cleaning totals; every value is nullable, so a field absent from the JSON stays
    /// null rather than reading as zero.
    /// </summary>
    public class RVCLastWeekCleanedArea : FeedItemData
    {
        // Area of the home cleaned by robot in the last seven days in square meters
        public float? CleanedAreaSquareMeter { get; set; }

        // Amount of cleaning sessions in the last seven days
        public int? SessionCount { get; set; }

        // Amount of pitstops that robot made in the last seven days
        public int? PitstopCount { get; set; }

        // Duration of cleaning sessions in the last seven days
        public long? CleaningDurationTicks { get; set; }
    }

    public class PushDustbinStatusDustbinFull : FeedItemData
    {
        public string Header { get; set; }
        public string Body { get; set; }
        public string Action { get; set; }
        public string ApplianceName { get; set; }
    }

    /// <summary>
    /// Weekly purifier totals shared by the two purifier feed types; nullable, so absent values
    /// stay null.
    /// </summary>
    public class LastWeekAirJobDone : FeedItemData
    {
        // Hours the Air Purifier has purified the air in the last seven days
        public float? WorkingHours { get; set; }

        // PM25 particles in micrograms removed by the Air Purifier in the last seven days
        public int? PM2_5ParticleRemovedMicrograms { get; set; }
        
        // Cubic meters cleaned by the air purifier in the last seven days
        public int? CleanedAirCubicMeter { get; set; }
    }

    public class HimalayaLastWeekAirJobDone : LastWeekAirJobDone
    {
    }

    public class AspenLastWeekAirJobDone : LastWeekAirJobDone
    {
    }

    /// <summary>
    /// Shared shape of all six filter push payloads: texts, appliance name and a nested payload.
    /// The six subclasses below add nothing, so low and empty messages, particle and odor alike,
    /// carry the same fields.
    /// </summary>
    public class PushPurifierLowFilterLife : FeedItemData
    {
        public string Header { get; set; }

        public string Body { get; set; }

        public string Action { get; set; }

        public string ApplianceName { get; set; }
        
        public PushPurifierLowFilterLifePayload Payload { get; set; }
    }

    public class PushPurifierLowFilterLifePayload
    {
        public int? FilterLife { get; set; }

        public int? FilterType { get; set; }

        public string Tag { get; set; }
    }

    public class PushAspenParticleLowFilterLife : PushPurifierLowFilterLife
    {
    }

    public class PushAspenParticleEmptyFilterLife : PushPurifierLowFilterLife
    {
    }

    public class PushAspenOdorLowFilterLife : PushPurifierLowFilterLife
    {
    }

    public class PushAspenOdorEmptyFilterLife : PushPurifierLowFilterLife
    {
    }

    public class PushHimalayaLowFilterLife : PushPurifierLowFilterLife
    {
    }

    public class PushHimalayaEmptyFilterLife : PushPurifierLowFilterLife
    {
    }

    /// <summary>
    /// Converter for FeedItem and its subclasses that only reads.
    /// </summary>
    public class FeedItemDataConverter : JsonConverter
    {
        /// <summary>
        /// Serializer for the first pass only: ISO dates read as UTC, the project's date and
        /// ApplianceID converters, nulls ignored. It does not include this converter, so reading a
        /// FeedItem with it does not re-enter ReadJson.
        /// </summary>
        private readonly JsonSerializer feedSerializer = new JsonSerializer
        {
            Converters =
            {
                new IsoDateTimeInvariantCultureConverter(),
                new ApplianceIDJsonConverter(),
            },
            Formatting = Formatting.None,
            NullValueHandling = NullValueHandling.Ignore,
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateParseHandling = DateParseHandling.DateTime,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        };

        public override bool CanRead => true;

        public override bool CanWrite => false;

        /// <summary>
        /// Matches FeedItem and any subclass; the object returned is chosen by FeedDataType, not by
        /// objectType.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(FeedItem) .IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var target = new FeedItem();

            // A JSON null yields a bare FeedItem instead of null, so this path never puts a null
            // element into a list.
            if (reader.TokenType == JsonToken.Null) return target;

            // Every exception is swallowed: if the first pass fails the bare FeedItem is returned,
            // and if Populate fails part-way the chosen subclass comes back with only the fields
            // set before the error.
            try {
                // Buffers the whole entry as a token so it can be read twice.
                var jsonSource = JToken.ReadFrom(reader);
                // First pass, used only to learn FeedDataType; when the JSON lacks that field, the
                // enum's default value decides the choice below.
                var baseFeedItem = jsonSource.ToObject<FeedItem>(feedSerializer);
                // Picks the subclass: Push_FilterlifeMsg1, for example, gives
                // FeedItemPushHimalayaLowFilterLife, whose Data then receives a
                // PushHimalayaLowFilterLife; an unlisted type gives a bare FeedItem and its
                // payload is dropped. Add new types here and in GetData together.
                target = baseFeedItem.FeedDataType switch
                {
                    FeedDataType.RVCLastWeekCleanedArea => new FeedItemRVCLastWeekCleanedArea(),
                    FeedDataType.Push_DustbinStatus_DustbinFull => new FeedItemPushDustbinStatusDustbinFull(),
                    FeedDataType.HimalayaLastWeekAirJobDone => new FeedItemHimalayaLastWeekAirJobDone(),
                    FeedDataType.AspenLastWeekAirJobDone => new FeedItemAspenLastWeekAirJobDone(),
                    FeedDataType.Push_Filterlife1AspenMsg1 => new FeedItemPushAspenParticleLowFilterLife(),
                    FeedDataType.Push_Filterlife1AspenMsg2 => new FeedItemPushAspenParticleEmptyFilterLife(),
                    FeedDataType.Push_Filterlife2AspenMsg1 => new FeedItemPushAspenOdorLowFilterLife(),
                    FeedDataType.Push_Filterlife2AspenMsg2 => new FeedItemPushAspenOdorEmptyFilterLife(),
                    FeedDataType.Push_FilterlifeMsg1 => new FeedItemPushHimalayaLowFilterLife(),
                    FeedDataType.Push_FilterlifeMsg2 => new FeedItemPushHimalayaEmptyFilterLife(),
                    _ => new FeedItem()
                };

                // Second pass: fills the base fields and Data of the chosen object from the
                // buffered token, using the caller's serializer and its settings rather than
                // feedSerializer. Populate writes into the existing instance, so the entry is not
                // handed back to this converter.
                serializer.Populate(jsonSource.CreateReader(), target);
            }
            catch {
                // Ignore when we fail to deserialize the feed, due to parsing errors caused by the cloud.
            }

            return target;
        }

        /// <summary>
        /// Never reached through Json.NET, because CanWrite is false and feed items are then
        /// written without this converter.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
