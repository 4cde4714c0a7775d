using WellbeingMobile.Core.Models;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    /// <summary>
	/// The payload to communicate to the notifications preferences page what notifications are
	/// turned on or off. Also to communicate to the settings page which notifications are on or off.
	/// </summary>
	internal class NotificationsPayload : INotificationsPayload
    {
        /// <summary>
        /// The tag telling which notification preference setting it is.
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// The header of the notification preference setting.
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// The body text of the notification preference setting.
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Whether or not the notification preference setting is on.
        /// </summary>
        public bool IsOn { get; set; }

        /// <summary>
        /// Switch used to quickly go to phone app settings when user wants to change the general notification preferences.
        /// </summary>
        public bool IsAppSettings { get; set; } = false;
    }
}
