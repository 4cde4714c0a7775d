/*
 * Holds an appliance's cloud twin status. Created, the connection state and the last activity time
 * come from JSON. Name, model and ID are skipped by JSON and must be set in code. The reported and
 * desired twin values sit in properties, typed by T. Convert rebuilds the same status with another
 * twin type.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class ApplianceStatus<T>
        : IResponseData
        where T : class, IApplianceTwin
    {

        [JsonIgnore]
        public string ApplianceName { get; set; }
        [JsonIgnore]
        public string ModelName { get; set; }
        [JsonIgnore]
        public ApplianceID ApplianceID { get; set; }
        public DateTime Created { get; set; }
        /// <summary>
        /// StringEnumConverter reads and writes the connection state as its member name rather than
        /// its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ConnectionState ConnectionState { get; set; }
        public DateTime LastActivityTime { get; set; }

        /// <summary>
        /// This is a public field, not a property, and Newtonsoft binds it by the name properties.
        /// </summary>
        public ApplianceStatusProperties<T> properties;

        /// <summary>
        /// Null when properties is null or when nothing was reported.
        /// </summary>
        [JsonIgnore]
        public T Values { get => properties?.reported; }

        /// <summary>
        /// Copies the scalar members and casts reported with as, so a reported value that isn't a U
        /// becomes null instead of throwing. Desired is not copied and stays null. Throws
        /// NullReferenceException when properties is null.
        /// </summary>
        public ApplianceStatus<U> Convert<U>() where U : class, IApplianceTwin
        {
            var t = new ApplianceStatus<U>
            {
                ApplianceName = this.ApplianceName,
                ModelName = this.ModelName,
                ApplianceID = this.ApplianceID,
                Created = this.Created,
                ConnectionState = this.ConnectionState,
                LastActivityTime = this.LastActivityTime,
                properties = new ApplianceStatusProperties<U>()
                {
                    reported = this.properties.reported as U
                }

            };

            return t;
        }
    }

    public class ApplianceStatusProperties<T>
    {

        public T reported { get; set; }
        [JsonProperty("desired")]
        public T Desired { get; set; }

    }
}
