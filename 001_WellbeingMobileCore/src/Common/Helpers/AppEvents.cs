/*
 * Relays app lifecycle transitions to subscribers: callers invoke WillEnterForeground or
 * DidEnterBackground, and each raises its matching event with empty args, doing nothing when
 * nobody subscribed.
 */
using System;

namespace WellbeingMobile.Core.Common.Helpers
{
    public class AppEvents : IAppEvents
    {
        public void WillEnterForeground()
        {
            OnWillEnterForeground?.Invoke(this, EventArgs.Empty);
        }

        public void DidEnterBackground()
        {
            OnDidEnterBackground?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> OnWillEnterForeground;
        public event EventHandler<EventArgs> OnDidEnterBackground;
    }
}
