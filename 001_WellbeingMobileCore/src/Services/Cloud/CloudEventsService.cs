/*
 * Provides one shared channel for cloud-wide events: services fire an unauthorized-response event
 * or a request to invalidate the access token, and subscribers react. Each Fire method raises its
 * event synchronously and does nothing when there are no subscribers.
 */
using System;

using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;

namespace WellbeingMobile.Core.Services.Cloud
{
    /// <summary>
    /// Several cloud services take this interface in their constructors, so a single registered
    /// instance lets all of them raise events that one set of subscribers sees.
    /// </summary>
    public interface ICloudEventsService
    {
        event UnauthorizedResponseEventHandler UnauthorizedResponse;
        void FireUnauthorizedResponse(object aSender, EventArgs<UnauthorizedResponseEventArgs> someEventArg);

		event EventHandler<EventArgs> InvalidateAccessTokenRequested;
        void FireInvalidateAccessTokenRequested(object aSender, EventArgs someEventArg);
    }

    public class CloudEventsService : ICloudEventsService
    {
        public event UnauthorizedResponseEventHandler UnauthorizedResponse;
        public void FireUnauthorizedResponse(object aSender, EventArgs<UnauthorizedResponseEventArgs> someEventArg)
        {
            UnauthorizedResponse?.Invoke(aSender, someEventArg);
        }

		public event EventHandler<EventArgs> InvalidateAccessTokenRequested;
		public void FireInvalidateAccessTokenRequested(object sender, EventArgs args)
		{
			InvalidateAccessTokenRequested?.Invoke(sender, args);
		}
    }

    /// <summary>
    /// Carried inside EventArgs&lt;T&gt; with UnauthorizedResponse, so subscribers can tell whether
    /// the user was logged in when the unauthorized response came back.
    /// </summary>
    public class UnauthorizedResponseEventArgs
    {
        public bool UserIsLoggedIn { get; set; }
    }
}
