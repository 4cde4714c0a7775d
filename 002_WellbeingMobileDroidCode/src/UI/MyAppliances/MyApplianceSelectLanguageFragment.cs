/*
 * Hosts the language selection screen for an appliance. The adapter is built only when the view
 * model raises Values. It is attached either then or in SetUpUI, whichever happens second.
 * Property changes are applied on the UI thread of the activity that the navigation service
 * returns. A Values change replaces the adapter, and a SelectedLanguageCode change rebinds the
 * rows so the checkmark follows the selection.
 */
using System.ComponentModel;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Code.Common.UI;
using ViewExtensions = WellbeingMobile.Droid.Code.Common.Helpers.ViewExtensions;


namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    public class MyApplianceSelectLanguageFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IMyApplianceSelectLanguageViewModel>
    {
        #region Private members

        private RecyclerView _wifiRecyclerView;
        private LinearLayoutManager _linearLayoutManager;
        /// <summary>
        /// Null until the view model raises Values, and replaced rather than updated on each later
        /// Values change.
        /// </summary>
        private LanguageListAdapter _adapter;

        #endregion


        #region Xamarin.Android Overrides

        /// <inheritdoc />
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <inheritdoc />
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_myappliances_select_language, null);
        }

        /// <inheritdoc />
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        #endregion


        #region Private methods

        private void SetUpUI()
        {
            // Set appbar properties
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.LanguageTitle));

            _wifiRecyclerView = View.FindViewById<RecyclerView>(Resource.Id.rclLanguages);
            _linearLayoutManager = new LinearLayoutManager(Activity)
            {
                Orientation = LinearLayoutManager.Vertical
            };
            _wifiRecyclerView.SetLayoutManager(_linearLayoutManager);
            // Declares that adapter changes never alter the RecyclerView's own size.
            _wifiRecyclerView.HasFixedSize = true;
            // Values may already have arrived before the view existed; in that case the adapter
            // built then is attached here.
            if (_adapter != null)
                _wifiRecyclerView.SetAdapter(_adapter);
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // The activity comes from the navigation service's context, and the view updates are
            // posted to its UI thread instead of running on the thread that raised the event.
            var navigation = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<MvvmMobile.Core.Navigation.INavigation>() as MvvmMobile.Droid.Navigation.AppNavigation;
            var activity = navigation.GetContext() as AndroidX.AppCompat.App.AppCompatActivity;

            activity.RunOnUiThread(() =>
            {
                if (e.PropertyName == nameof(IMyApplianceSelectLanguageViewModel.Values))
                {
                    _adapter = new LanguageListAdapter(ViewModel.Values, ViewModel);
                    // Null-conditional because Values may be raised before SetUpUI has found the
                    // RecyclerView; the adapter is still kept and attached once SetUpUI runs.
                    _wifiRecyclerView?.SetAdapter(_adapter);
                }

                if (e.PropertyName == nameof(IMyApplianceSelectLanguageViewModel.SelectedLanguageCode))
                {
                    // Only the checkmark depends on this value, so rebinding all rows is enough to
                    // move it to the new selection.
                    _adapter?.NotifyDataSetChanged();
                }
            });
        }

        #endregion

        public override void OnResume()
        {
            base.OnResume();
            //hide bottom nav (android bug)
            (ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();
        }
    }
}
