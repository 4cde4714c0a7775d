/*
 * A list of event rules usable as both request and response body, built empty or filled from any
 * sequence of rules.
 */
using System.Collections.Generic;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Domains
{
    public class EventRuleList<T> : List<EventRule<T>>, IRequestData, IResponseData where T : IApplianceApiCommand
    {
        public EventRuleList()
        {

        }

        /// <summary>
        /// Copies each rule from list in order; a null list makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public EventRuleList(IEnumerable<EventRule<T>> list)
        {
            AddRange(list);
        }
    }
}
