/*
 * An event rule sent to and read from the cloud: an id, a name, tags, a list of triggers and a
 * list of actions whose values are typed appliance commands. Each trigger keeps its day and time
 * as strings and derives a DateTime from them; each action names the appliance it targets.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.ViewModels.Tasks;

namespace WellbeingMobile.Core.Models.Cloud.Domains
{
    public class EventRule<T> : IRequestData, IResponseData where T : IApplianceApiCommand
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public TaskRulePayload Tags { get; set; }

        public List<Trigger> Triggers { get; set; }

        public List<Action<T>> Actions { get; set; }
    }

    public class Trigger
    {
        public string Type { get; set; }

        public bool Enabled { get; set; }

        public string Day { get; set; }

        public string Time { get; set; }

        /// <summary>
        /// Not serialized; parsed from Day and Time by DateTimeHelper.ToDateTimeFromCloudString on
        /// every read, so it follows later changes to either string.
        /// </summary>
        [JsonIgnore]
        public DateTime LocalDate
        {
            get
            {
                return DateTimeHelper.ToDateTimeFromCloudString(Day, Time);
            }
        }
    }

    public class Action<T> where T : IApplianceApiCommand
    {
        public string Type { get; set; }

        public T Values { get; set; }

        public ApplianceID Target { get; set; }
    }
}
