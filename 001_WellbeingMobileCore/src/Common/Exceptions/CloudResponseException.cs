using System;
using System.Net;

namespace WellbeingMobile.Core.Common.Exceptions
{
    /// <summary>
    /// Throw when the Cloud has responded, but indicated an error
    /// in their response.
    /// </summary>
    public class CloudResponseException : Exception
    {
        /// <summary>
        /// aReason becomes Message, which ToString prints next to the status.
        /// </summary>
        public CloudResponseException(HttpStatusCode aStatusCode, string aReason)
        :   base (aReason)
        {
            StatusCode = aStatusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
        public override string ToString()
        {
            return $"[ResponseException: StatusCode={StatusCode}, Message=\"{Message}\"]";
        }
    }
}
