/*
 * A list of appliance entries that can itself be returned as response data.
 */
using System.Collections.Generic;

namespace WellbeingMobile.Core.Models.Cloud.Domains
{
    public class ApplianceList : List<ApplianceListItem>, IResponseData
    {
    }
}
