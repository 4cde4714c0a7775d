/*
 * Builds the notification settings list for one appliance and lets the user switch each cloud
 * notification tag on or off. InitWithPayload stores the appliance ID, and each activation reloads
 * the list from the cloud push notification service through GetNotificationsTags. When the cloud
 * call succeeds, the list starts with one app-settings row followed by one row per returned tag;
 * when it fails, the list holds only the app-settings row. Toggling a tag sends a single-item
 * update through Enable, and only a failed update triggers a reload, which brings the rows back to
 * the server's state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using MvvmMobile.Core.Common;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public class MyApplianceNotificationsViewModel : WellbeingBaseViewModel, IMyApplianceNotificationsViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly ICloudPushNotificationService _cloudPushNotificationService;
        private readonly IAppDataService _appDataService;
        /// <summary>
        /// Backing field for Tags; it is null until the first load finishes, so bindings must cope
        /// with a missing source.
        /// </summary>
        private List<INotificationsPayload> _tags;

        public ApplianceID ApplianceID { get; private set; }
        public string Title { get; private set; }

        public List<INotificationsPayload> Tags
        {
            get { return _tags; }
            set 
            {
                _tags = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Read from the boot settings of the app data service on each access; nothing is cached
        /// here.
        /// </summary>
        public Brands Brand => _appDataService.BootSettings.Brand;

        public string AppSettingsEnabled => _languageService?.GetResourceString(StringKey.PushNotificationsEnabled);
        public string AppSettingsDisabled => _languageService?.GetResourceString(StringKey.PushNotificationsDisabled);

        public RelayCommand OpenAppSettingsCommand { get; }

        public MyApplianceNotificationsViewModel(
            IWellbeingNavigation navigation,
            IAppDataService appDataService,
            ICloudPushNotificationService cloudPushNotificationService,
            IPlatformService platformService,
            ILanguageService languageService) : base(navigation)
        {
            _appDataService = appDataService;
            _cloudPushNotificationService = cloudPushNotificationService;
            _languageService = languageService;

            Title = languageService.GetResourceString(StringKey.MenuItemNotifications);

            // The platform service is captured by the lambda rather than stored in a field, since
            // only this command uses it.
            OpenAppSettingsCommand = new RelayCommand(() => platformService.OpenAppSettings());

            // Init
            NotifyPropertyChanged(nameof(Tags));
        }

        /// <summary>
        /// The list is fetched again on every activation, so changes made elsewhere show up when
        /// the screen is revisited; being async void, the caller does not wait for the load to
        /// finish.
        /// </summary>
        public override async void OnActivated()
        {
            base.OnActivated();
            await GetNotificationsTags();
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            var payload = LoadPayload<ApplianceIdPayload>(payloadId);
            if (payload == null)
                return;

            // ApplianceID keeps its default when no payload is found, and later cloud calls are
            // made with that value.
            ApplianceID = payload.ApplianceID;
        }

        /// <summary>
        /// Sends one tag with its new state; on success Tags is not touched, so each row keeps the
        /// IsOn value it already had.
        /// </summary>
        public async Task Enable(string tag, bool enabled)
        {
            var response = await _cloudPushNotificationService.NotificationTag(ApplianceID, new NotificationTagList
            {
                new NotificationTagItem
                {
                    Tag = tag,
                    Enabled = enabled
                }
            });

            if (!response.Success)
            {
                // Reloading replaces Tags with the server's current values, which puts a switch
                // back to its stored state if the change was rejected.
                await GetNotificationsTags();
            }
        }

        private async Task GetNotificationsTags()
        {
            ProgressIndication = ViewModelProgressIndication.Show;

            // The app-settings row has no Tag and has IsAppSettings set, which is how it is told
            // apart from cloud tags; it comes first whether or not the fetch succeeds.
            var tags = new List<INotificationsPayload>
            {
                new NotificationsPayload
                {
                    Header = _languageService?.GetResourceString(StringKey.MenuItemPushNotifications),
                    Body = "",
                    IsAppSettings = true
                }
            };

            var response = await _cloudPushNotificationService.NotificationTags(ApplianceID);
            if (response.Success)
            {
                var notificationTags = response.Data;
                foreach (var tag in notificationTags)
                {
                    tags.Add(new NotificationsPayload
                    {
                        Tag = tag.Tag,
                        Header = tag.Text.Header,
                        Body = tag.Text.Body,
                        IsOn = tag.Enabled,
                        IsAppSettings = false
                    });
                }
            }
            else
            {
                // On failure only the app-settings row is published and progress is left in the
                // Failed state; the early return skips the Hide at the end.
                ProgressIndication = ViewModelProgressIndication.Failed;

                Tags = new List<INotificationsPayload>
                {
                    new NotificationsPayload
                    {
                        Header = _languageService?.GetResourceString(StringKey.MenuItemPushNotifications),
                        Body = "",
                        IsAppSettings = true
                    }
                };
                return;
            }

            // Tags is assigned once with the complete list, so observers get a single change
            // notification instead of one per added row.
            Tags = tags;
            ProgressIndication = ViewModelProgressIndication.Hide;
        }
    }
}
