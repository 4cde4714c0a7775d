/*
 * Signature for handlers that receive a NotificationToUser together with its sender.
 */
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels
{
    public delegate void NotificationToUserEventHandler(object sender, NotificationToUser e);
}
