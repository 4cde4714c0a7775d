/*
 * HTTP result holder whose Success is false when no response message is present.
 */
using System.Net.Http;

namespace WellbeingMobile.Core.Models.Cloud
{
    public class HttpResponse
    {
        public HttpResponseMessage ResponseMessage { get; set; }
        public string ErrorMessage { get; set; }
        public bool Success => ResponseMessage?.IsSuccessStatusCode ?? false;
    }
}
