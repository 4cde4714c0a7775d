using System;
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Shared hub so services can report unauthorized responses and token invalidation without
    /// referring to each other.
    /// </summary>
    public interface ICloudEventsService
    {
        /// <summary>
        /// Raised through FireUnauthorizedResponse when a cloud call is rejected as unauthorized.
        /// </summary>
        event UnauthorizedResponseEventHandler UnauthorizedResponse;
        /// <summary>
        /// Lets any caller raise UnauthorizedResponse with the given sender and arguments.
        /// </summary>
        void FireUnauthorizedResponse(object aSender, EventArgs<UnauthorizedResponseEventArgs> someEventArg);

        /// <summary>
        /// Invalidates an access token in the Cloud.
        /// </summary>
        event EventHandler<EventArgs> InvalidateAccessTokenRequested;
        
        /// <summary>
        /// Invoke this method if you request that a token should get invalidated.
        /// </summary>
        void FireInvalidateAccessTokenRequested(object sender, EventArgs args);
    }
}
