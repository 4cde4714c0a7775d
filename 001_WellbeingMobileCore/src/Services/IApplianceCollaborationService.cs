/*
 * An event for reaching a threshold, plus a method that takes the same sender and arguments its
 * handlers receive.
 */
using System;

namespace WellbeingMobile.Core.Services
{
    public interface IApplianceCollaborationService
    {
        event ThresholdReachedEventHandler ThresholdReached;


        void FireThresholdReached(object aSender, EventArgs someEventArg);
    }

    public delegate void ThresholdReachedEventHandler(object aSender, EventArgs someEventArg);
}
