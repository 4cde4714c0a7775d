/*
 * EventArgs payload for showing the user a notification: type, StringKey title and message, extra
 * arguments, and an optional labelled callback action.
 */
using System;

namespace WellbeingMobile.Core.Models
{
    public class UserAction
    {
        public Action Action { get; set; }
        public StringKey Label { get; set; }
    }

    public class NotificationToUser : EventArgs
    {
        public NotificationType Type { get; set; }
        public StringKey Title { get; set; }
        public StringKey Message { get; set; }
        public object[] ExtraArgs { get; set; }
        public UserAction UserAction { get; set; }
    }
}
