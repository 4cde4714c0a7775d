/*
 * Notification settings: title, notification payloads, an async Enable that takes a tag string and
 * a flag, brand, app-settings texts and a command to open app settings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.ViewModel;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public interface IMyApplianceNotificationsViewModel : ISubViewModel
    {
        string Title { get; }
        List<INotificationsPayload> Tags { get; }
        /// <summary>
        /// Takes the tag as a string plus a bool and returns a Task, so callers can await the
        /// change.
        /// </summary>
        Task Enable(string tag, bool enable);
        Brands Brand { get; }
        string AppSettingsEnabled { get; }
        string AppSettingsDisabled { get; }
        RelayCommand OpenAppSettingsCommand { get; }
    }
}
