/*
 * Cloud task contract carrying appliance, id, name and enabled flag, usable as both request and
 * response data.
 */
using WellbeingMobile.Core.Models.Common;

namespace WellbeingMobile.Core.Models.Cloud.Task
{
    public interface ITask : IRequestData, IResponseData
    {
        ApplianceID ApplianceId { get; set; }
        string Id { get; set; }
        string Name { get; set; }
        bool Enabled { get; set; }
    }
}
