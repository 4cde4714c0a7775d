/*
 * Wraps the exception caught when a cloud call got no response, keeping it as Reason and showing
 * its type and message in ToString.
 */
using System;

namespace WellbeingMobile.Core.Common.Exceptions
{
    public class CloudNoResponseException : Exception
    {
        public Exception Reason { get; private set; }

        public CloudNoResponseException(Exception aReason)
            : base()
        {
            Reason = aReason;
        }

        public override string ToString()
        {
            // Reason is dereferenced without a check, so an instance built with a null reason
            // throws NullReferenceException here.
            return $"[NoResponseException: Reason.Type={Reason.GetType().Name}, Reason.Message={Reason.Message}]";
        }
    }
}
