/*
 * Signature for handlers that receive a sender and UnauthorizedResponseEventArgs wrapped in
 * EventArgs.
 */
using WellbeingMobile.Core.Models.Cloud;

namespace WellbeingMobile.Core.Services.Cloud
{
    public delegate void UnauthorizedResponseEventHandler(object aSender, EventArgs<UnauthorizedResponseEventArgs> someEventArg);
}
