using System;
using WellbeingMobile.Core.Models.Push;

namespace WellbeingMobile.Core.Services
{
    /// <summary>
    /// Keeps the last push message until a page is ready; ProcessLastMessage calls
    /// ShouldProcessMessage when a page has set it.
    /// </summary>
    public interface IPushMessageService
    {
        void StoreMessage(PushMessage message);
        void ProcessLastMessage();

        // This is used by the view model to be defined, whenever this is defined, we would subscribe to this and wait until it is called,
        // after it is called it will be nulled out again so that the page that was defined can no longer listen.
        Action ShouldProcessMessage { get; set; }
    }
}
