/*
 * Sends a QueryRequest and returns a QueryResponse whose item type the caller picks with T.
 */
using System.Threading.Tasks;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.Services.Cloud
{
    public interface ICloudTelemetryService
    {
        Task<ApiResponse<QueryResponse<T>>> Query<T>(QueryRequest request);

    }
}
