/*
 * Hosts the appliance notifications screen. It builds one adapter in OnCreate, attaches it to the
 * RecyclerView each time the view is created, and detaches it in OnDestroyView. RefreshList turns
 * the view model's Tags into rows together with the current system notification permission. It
 * runs on every OnResume and whenever Tags changes. Switch changes flow back through
 * ItemCheckedUnchecked to ViewModel.Enable, and header taps run the view model's open-settings
 * command.
 */
using System.ComponentModel;
using System.Linq;
using AndroidX.Core.App;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Code.Common.UI;
using ViewExtensions = WellbeingMobile.Droid.Code.Common.Helpers.ViewExtensions;
using Android.Content;

namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    public class MyApplianceNotificationsFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IMyApplianceNotificationsViewModel>
    {
        #region Private members

        private RecyclerView _rclNotifications;
        private MyApplianceNotificationsAdapter _adapter;

        #endregion


        #region Xamarin.Android Overrides

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Created here rather than with the view, so the same adapter is reused when the view
            // is destroyed and rebuilt.
            _adapter = new MyApplianceNotificationsAdapter(checkedListener: ItemCheckedUnchecked, openSettingsAppListener: OpenSettingsApp);
        }

        /// <inheritdoc />
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_myappliances_notifications, null);
        }

        /// <inheritdoc />
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        /// <inheritdoc />
        public override void OnResume()
        {
            base.OnResume();
            //hide bottom nav (android bug)
            (ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();

            // The permission is read again on every resume, so a change made while the screen was
            // away shows when it returns.
            RefreshList();
        }

        /// <inheritdoc />
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Detaching lets the view be released while the longer-lived adapter stays with the
            // fragment.
            _rclNotifications?.SetAdapter(null);
            _rclNotifications = null;
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            if (e.PropertyName == nameof(IMyApplianceNotificationsViewModel.Tags))
            {
                RefreshList();
            }
        }

        #endregion


        #region Private methods

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.MenuItemNotifications));

            _rclNotifications = View.FindViewById<RecyclerView>(Resource.Id.rclNotifications);
            _rclNotifications.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
            _rclNotifications.SetAdapter(_adapter);
        }

        private void RefreshList()
        {
            // Null Tags yields a null list, which the adapter shows as empty. App-settings tags
            // become header rows whose body is AppSettingsEnabled or AppSettingsDisabled,
            // depending on the system permission. Other tags keep their own Body.
            _adapter?.Update(ViewModel?.Tags?.Select(i => new NotificationListItem()
            {
                IsHeaderItem = i.IsAppSettings,
                Header = i.Header,
                Body = i.IsAppSettings ? NotificationManagerCompat.From(Activity).AreNotificationsEnabled() ? ViewModel.AppSettingsEnabled : ViewModel.AppSettingsDisabled : i.Body,
                IsNotificationsEnabled = NotificationManagerCompat.From(Activity).AreNotificationsEnabled(),
                IsOn = i.IsOn,
                Tag = i.Tag
            })?.ToList());
        }

        /// <summary>
        /// Receives the row's Tag and the new switch state, for example (tag, false) when a row is
        /// switched off.
        /// </summary>
        private void ItemCheckedUnchecked((string item, bool value) action)
        {
            ViewModel.Enable(action.item, action.value);
        }

        private void OpenSettingsApp()
        {
            ViewModel?.OpenAppSettingsCommand?.Execute();
        }

        #endregion
    }
}
