/*
 * Error details carrying a message, a numeric code and an HTTP status.
 */
using System.Net;

namespace WellbeingMobile.Core.Models.Cloud
{
    public class ErrorResponse
    {
        public string Message { get; set; }

        public int Code { get; set; }

        public HttpStatusCode HttpStatusCode { get; set; }
    }
}
