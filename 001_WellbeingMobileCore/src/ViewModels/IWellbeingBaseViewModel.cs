/*
 * Base contract for the app's view models. It adds an appliance model, back-button state, a
 * progress indication and a NotificationToUser event. The NotifiyUser overloads combine a
 * notification type with an optional user action, title and message string keys, and format
 * arguments. NotifiyPropertyNotValid reports a keyed message for a ValidatableProperty.
 */
using MvvmMobile.Core.ViewModel;
using System;
using WellbeingMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;

namespace WellbeingMobile.Core.ViewModels
{
    public interface IWellbeingBaseViewModel : IBaseViewModel
    {
        ApplianceModel DeviceModel { get; }
        event NotificationToUserEventHandler NotificationToUser;
        bool BackButtonEnabled { get; }
        ViewModelProgressIndication ProgressIndication { get; }

        void NotifiyUser(NotificationType aType);

        void NotifiyUser(NotificationType aType, StringKey aMessage, params object[] someMessageArgs);

        void NotifiyUser(NotificationType aType, StringKey aTitle, StringKey aMessage, params object[] someMessageArgs);

        void NotifiyUser(NotificationType aType, UserAction anAction, StringKey aMessage, params object[] someMessageArgs);

        void NotifiyUser(NotificationType aType, UserAction anAction, StringKey aTitle, StringKey aMessage, params object[] someMessageArgs);

        /// <summary>
        /// T is constrained to IEquatable&lt;T&gt;, so only properties with equatable value types
        /// can be passed.
        /// </summary>
        void NotifiyPropertyNotValid<T>(ValidatableProperty<T> aProperty, StringKey aMessage, params object[] someMessageArgs) where T : IEquatable<T>;
    }
}
