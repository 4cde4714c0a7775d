/*
 * Event arguments that carry the id of an appliance and the name it now has.
 */
using System;
using WellbeingMobile.Core.Contracts.Messages;
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Domains
{
    public class ApplianceNameChangedEventArgs : EventArgs
    {
        public ApplianceID ApplianceID { get; set; }

        public string UpdatedName { get; set; }
    }
}
