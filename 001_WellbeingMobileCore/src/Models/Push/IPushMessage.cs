using System;

namespace WellbeingMobile.Core.Models.Push
{
    /// <summary>
    /// Only the filter life types use FilterLife and FilterType; Other leaves them unused.
    /// </summary>
    public enum PushMessageTypes
    {
        Other,
        FilterLife,
        FilterLifeAspen,
    }

    /// <summary>
    /// Text, Title and Body are separate fields; Received records when the message arrived on the
    /// device.
    /// </summary>
    public interface IPushMessage
    {
        string Text { get; set; }
        string Title { get; set; }
        string Body { get; set; }
        PushMessageTypes Type { get; set; }
        DateTime Received { get; set; }
        bool ShouldShowConfirm { get; set; }
        /// <summary>
        /// Identifies the appliance which is sending the push notification
        /// </summary>
        string ApplianceID { get; set; }
        /// <summary>
        /// The name of the appliance which is sending the push notification
        /// </summary>
        string ApplianceName { get; set; }

        /// <summary>
        /// This contains how what percentage of the filter life is left. This is only for filter life push notification.
        /// </summary>
        int FilterLife { get; set; }

        /// <summary>
        /// This resembles the type of filter the percentage of the filter life is based on. This is only for filter life push notification.
        /// </summary>
        int FilterType { get; set; }
    }
}
