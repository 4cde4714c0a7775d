/*
 * Declares foreground and background lifecycle events, each paired with a method of matching name.
 */
using System;

namespace WellbeingMobile.Core.Common.Helpers
{
    public interface IAppEvents
    {
        event EventHandler<EventArgs> OnWillEnterForeground;

        event EventHandler<EventArgs> OnDidEnterBackground;

        void WillEnterForeground();

        void DidEnterBackground();
    }
}
