/*
 * Request with version and platform strings, and a response holding a single ForceUpdate flag.
 */
namespace WellbeingMobile.Core.Models.Cloud
{
    public class ForceUpdateRequest : IRequestData
    {
        public string Version { get; set; }
        public string Platform { get; set; }
    }
    public class ForceUpdateResponse : IResponseData
    {
        public bool ForceUpdate { get; set; }
    }
}
