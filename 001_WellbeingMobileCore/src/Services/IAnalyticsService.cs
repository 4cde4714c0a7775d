using System;
using System.Collections.Generic;

namespace WellbeingMobile.Core.Services
{
    /// <summary>
    /// Init must run once before tracking; screen views go through TrackScreenActivation, not
    /// TrackEvent.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Initializes the analytics service - must be called only once directly from the splash screen.
        /// </summary>
        void Init();
        /// <summary>
        /// Used to track events. NOTE - if you want to track page activation - use TrackScreenActivation which will record the activation of a screen, not a TrackEvent.
        /// </summary>
        /// <param name="name">The name of the event</param>
        /// <param name="properties">Optional details about the event.</param>
        void TrackEvent(string name, IDictionary<string, string> properties = null);
        /// <summary>
        /// Used to track screen activation.
        /// </summary>
        /// <param name="screenName">The name of the screen. If the receiving system relies on resource keys to translate reported event - you have to use a resource key. If the reported event is to be directly used in report - use english screen name.</param>
        /// <param name="properties">Optional properties for the details of the screen</param>
        void TrackScreenActivation(string screenName, IDictionary<string, string> properties = null);
        /// <summary>
        /// Used to report any handled exceptions
        /// </summary>
        /// <param name="anException">The exception to report</param>
        /// <param name="properties">Optional extra details about the exception to report.</param>
        void TrackHandledExceptions(Exception anException, IDictionary<string, string> properties);
        /// <summary>
        /// Used to track performance of the app
        /// </summary>
        /// <param name="timestampName">The name of the timestamp, ex. 'Web Service Connection', 'Appliance Active'</param>
        /// <param name="operation">The operation on which the timestamp is reported on, ex. 'Login', 'GetApplianceDetails'</param>
        /// <param name="timeSpan">The TimeSpan to tbe reported</param>
        void TrackTimestamp(string timestampName, string operation, TimeSpan timeSpan);
    }
}
