/*
 * Notification payload: tag, header, body, an app-settings flag and an on/off flag, all read-only.
 */
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public interface INotificationsPayload : IPayload
    {
        string Tag { get; }
        string Header { get; }
        string Body { get; }
        bool IsAppSettings { get; }
        bool IsOn { get; }
    }
}
