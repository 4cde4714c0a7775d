/*
 * Push notification content plus optional appliance details such as name, identifier and filter
 * figures, with a receive time and a flag for showing a confirmation.
 */
using System;

namespace WellbeingMobile.Core.Models.Push
{
    public class PushMessage : IPushMessage
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public PushMessageTypes Type { get; set; }
        public DateTime Received { get; set; }

        public bool ShouldShowConfirm { get; set; }

        public string ApplianceID { get; set; }
        public string ApplianceName { get; set; }
        public int FilterLife { get; set; }
        public int FilterType { get; set; }
        public PushMessage()
        {

        }
    }
}
