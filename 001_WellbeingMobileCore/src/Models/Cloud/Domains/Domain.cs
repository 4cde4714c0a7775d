/*
 * A domain as returned by the cloud: a numeric id, its appliance entries, its users by email, and
 * created and changed timestamps.
 */
using System;
using System.Collections.Generic;
using WellbeingMobile.Core.Models.Cloud.Domains;

namespace WellbeingMobile.Core.Models.Cloud.Domains
{
    public class Domain : IResponseData
    {
        public int Id { get; set; }
        public List<ApplianceListItem> Appliances { get; set; }
        public DateTime Changed { get; set; }
        public DateTime Created { get; set; }
        public List<DomainUser> Users { get; set; }
    }
}
