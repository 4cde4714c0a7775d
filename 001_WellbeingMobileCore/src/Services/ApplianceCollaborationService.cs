/*
 * Relays threshold-reached notifications: FireThresholdReached forwards the sender and arguments
 * unchanged to any ThresholdReached subscribers.
 */
using System;

namespace WellbeingMobile.Core.Services
{
    public class ApplianceCollaborationService : IApplianceCollaborationService
    {
        public event ThresholdReachedEventHandler ThresholdReached;

        public void FireThresholdReached(object aSender, EventArgs someEventArg)
        {
            ThresholdReached?.Invoke(aSender, someEventArg);
        }
    }
}
