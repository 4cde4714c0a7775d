/*
 * Request body that carries only a client secret string.
 */
namespace WellbeingMobile.Core.Models.Cloud.Authorization
{
    public class ClientIdRequest : IRequestData
    {
        public string ClientSecret { get; set; }
    }
}
