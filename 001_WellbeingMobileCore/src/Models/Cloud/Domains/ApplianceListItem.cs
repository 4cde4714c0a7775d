/*
 * One appliance entry in a response, with its id, display name, model name and time zone name. The
 * model type is derived from the model name rather than stored.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Domains
{
    public class ApplianceListItem : IResponseData
    {
        /// <summary>
        /// The JSON field is named PncId but binds to ApplianceID.
        /// </summary>
        [JsonProperty(PropertyName = "PncId")]
        public ApplianceID ApplianceID { get; set; }

        public string ApplianceName { get; set; }

        public string ModelName { get; set; }

        public string TimeZoneStandardName { get; set; }

        /// <summary>
        /// Computed by Helper.GetModelFromName on every read, so it follows any later change to
        /// ModelName.
        /// </summary>
        [SuppressMessage("ReSharper", "RedundantToStringCallForValueType")]
        public ApplianceModel ModelType => Helper.GetModelFromName(ModelName);
    }
}
