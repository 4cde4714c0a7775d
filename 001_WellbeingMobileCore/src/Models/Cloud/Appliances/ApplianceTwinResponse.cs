/*
 * Pairs an appliance's identity data (name, model, PncId, creation time) with its typed twin
 * status in one response. ApplianceDataItem repeats fields that ApplianceStatus keeps out of JSON.
 */
using System;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Appliances
{
    public class ApplianceTwinResponse<T>
		: IResponseData
		where T : class, IApplianceTwin
	{

		public ApplianceDataItem ApplianceData { get; set; }
        public ApplianceStatus<T> Twin { get; set; }

	}

    public class ApplianceDataItem
    {
        public string ApplianceName { get; set; }
        public string ModelName { get; set; }
        public ApplianceID PncId { get; set; }
        public DateTime Created { get; set; }
    }

}
