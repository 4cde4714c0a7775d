/*
 * Shows an air purifier's menu screen: the appliance name, up to two filter-life rows, and links
 * that each execute one view-model command. SetUpUI looks up the views, hides both filter rows and
 * separators, wires up the links and calls DisplayData. DisplayData runs again on every Appliance
 * notification, while WebShopLinkEnabled notifications toggle the webshop link. DisplayData fills
 * a row from the first filter and, when there are two or more, a second row from the last filter,
 * keeping both in _filter1 and _filter2 for the row click handlers. Separators switch between a
 * thin Util.DpToPx(1) line and a thick Util.DpToPx(8) block that reaches 24 dp past each side.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.ComponentModel;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using AndroidX.ConstraintLayout.Widget;
using System.Linq;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using AndroidX.CardView.Widget;

namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    public class PurifierMeatBallMenuFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IPurifierMeatBallMenuViewModel>
    {
        private TextView _lblApplianceName;
        private ProgressBar _progressFilterLife1;
        private ConstraintLayout _layFilter1;
        private TextView _lblFilterLife1;
        private TextView _txtFilterLife1;
        private View _filterSeparator1;
        private ProgressBar _progressFilterLife2;
        private ConstraintLayout _layFilter2;
        private TextView _lblFilterLife2;
        private TextView _txtFilterLife2;
        private View _filterSeparator2;

        /// <summary>
        /// Set by DisplayData and read by the row click handlers, so a click sends the filter
        /// object that row displays.
        /// </summary>
        private PurifierFilter _filter1;
        private PurifierFilter _filter2;

        /// <summary>
        /// Kept as a field because WebShopLinkEnabled notifications change its visibility after
        /// setup.
        /// </summary>
        private View _layoutWebShop;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.fragment_purifier_mb_menu, null);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        public override void OnResume()
        {
            base.OnResume();

            (this.ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();
        }

        /// <summary>
        /// The two checks are separate ifs. Only Appliance and WebShopLinkEnabled notifications
        /// have any effect here.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.Appliance))
            {
                DisplayData();
            }
            if (e.PropertyName == nameof(ViewModel.WebShopLinkEnabled))
            {
                // Gone removes the link's space from the layout while it is disabled.
                _layoutWebShop.Visibility = this.ViewModel.WebShopLinkEnabled ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.DeviceInformation));

            _lblApplianceName = this.View.FindViewById<TextView>(Resource.Id.lblApplianceName);

            _layFilter1 = this.View.FindViewById<ConstraintLayout>(Resource.Id.layFilter1);
            // Filter rows and separators start hidden, and DisplayData shows only those it has a
            // filter for.
            _layFilter1.Visibility = ViewStates.Gone;
            _progressFilterLife1 = this.View.FindViewById<ProgressBar>(Resource.Id.progressFilterLife1);
            _lblFilterLife1 = this.View.FindViewById<TextView>(Resource.Id.lblFilterLife1);
            _txtFilterLife1 = this.View.FindViewById<TextView>(Resource.Id.txtFilterLife1);
            _filterSeparator1 = this.View.FindViewById<View>(Resource.Id.filterSeparator1);
            _filterSeparator1.Visibility = ViewStates.Gone;

            _layFilter2 = this.View.FindViewById<ConstraintLayout>(Resource.Id.layFilter2);
            _layFilter2.Visibility = ViewStates.Gone;
            _progressFilterLife2 = this.View.FindViewById<ProgressBar>(Resource.Id.progressFilterLife2);
            _lblFilterLife2 = this.View.FindViewById<TextView>(Resource.Id.lblFilterLife2);
            _txtFilterLife2 = this.View.FindViewById<TextView>(Resource.Id.txtFilterLife2);
            _filterSeparator2 = this.View.FindViewById<View>(Resource.Id.filterSeparator2);
            _filterSeparator2.Visibility = ViewStates.Gone;

            var lblProductInfo = this.View.FindViewById<TextView>(Resource.Id.lblProductInfo);
            lblProductInfo.Text = LanguageService.GetResourceString(StringKey.ApplianceInformationTitle);
            // Each menu item executes its command through null-conditionals, so a click does
            // nothing if the view model or command is missing.
            lblProductInfo.Click += (object sender, EventArgs e) => { this.ViewModel?.ShowProductInformationCommand?.Execute(); };

            var lblNotifications = this.View.FindViewById<TextView>(Resource.Id.lblNotifications);
            lblNotifications.Text = LanguageService.GetResourceString(StringKey.MenuItemNotifications);
            lblNotifications.Click += (object sender, EventArgs e) => { this.ViewModel?.ShowNotificationsCommand?.Execute(); };

            var lblDeviceLocation = this.View.FindViewById<TextView>(Resource.Id.lblDeviceLocation);
            lblDeviceLocation.Text = LanguageService.GetResourceString(StringKey.MenuItemDeviceLocation);
            lblDeviceLocation.Click += (object sender, EventArgs e) => { this.ViewModel?.ShowDeviceLocationCommand?.Execute(); };

            var applianceNameText = this.View.FindViewById<TextView>(Resource.Id.lblApplianceNameText);
            applianceNameText.Text = LanguageService.GetResourceString(StringKey.ApplianceName);
            var laySettings = this.View.FindViewById<View>(Resource.Id.laySettings);
            // The whole settings row, not only its label, executes RenameProductCommand.
            laySettings.Click += (object sender, EventArgs e) => { this.ViewModel?.RenameProductCommand?.Execute(); };

            var lblWebshop = this.View.FindViewById<TextView>(Resource.Id.lblWebshopLink);
            lblWebshop.Text = LanguageService.GetResourceString(StringKey.MenuItemWebshop);
            _layoutWebShop = this.View.FindViewById<View>(Resource.Id.layWebshopLink);
            // Sets the initial visibility. A missing view model gives null, which is not true, so
            // the link is hidden.
            _layoutWebShop.Visibility = this.ViewModel?.WebShopLinkEnabled == true ? ViewStates.Visible : ViewStates.Gone;
            _layoutWebShop.Click += (object sender, EventArgs e) => { this.ViewModel?.WebShopCommand?.Execute(); };

            var userGuideText = this.View.FindViewById<TextView>(Resource.Id.lblUserGuideLink);
            userGuideText.Text = LanguageService.GetResourceString(StringKey.MenuItemUserGuide);
            var layUserGuideLink = this.View.FindViewById<View>(Resource.Id.layUserGuideLink);
            layUserGuideLink.Click += (object sender, EventArgs e) => { this.ViewModel?.ShowUserManualCommand?.Execute(); };

            var lblRemoveFromApp = this.View.FindViewById<TextView>(Resource.Id.lblRemoveFromApp);
            lblRemoveFromApp.Text = LanguageService.GetResourceString(StringKey.ProfileApplianceRemoveAppliance);
            lblRemoveFromApp.Click += (object sender, EventArgs e) => { this.ViewModel?.RemoveProductCommand?.Execute(); };

            // Fills the rows from whatever Appliance the view model already holds when the view is
            // set up.
            DisplayData();
        }

        private void DisplayData()
        {
            // Click handlers are detached first, so repeated calls (one per Appliance
            // notification) never leave a row with two subscriptions. Each handler is reattached
            // only if its row gets a filter.
            _layFilter1.Click -= Filter1ItemClick;
            _layFilter2.Click -= Filter2ItemClick;
            // With no view model or no appliance, nothing is changed and the rows keep their
            // current state.
            if (this.ViewModel != null && this.ViewModel.Appliance != null)
            {
                _lblApplianceName.Text = this.ViewModel.Appliance.ApplianceName;
                // Both separators are reset to thin before one of them may be made thick further
                // down.
                MakeSeparatorThin(_filterSeparator1);
                MakeSeparatorThin(_filterSeparator2);
                _filter1 = this.ViewModel?.Appliance?.Filters?.FirstOrDefault();
                if (_filter1 != null)
                {
                    _layFilter1.Visibility = ViewStates.Visible;
                    _filterSeparator1.Visibility = ViewStates.Visible;
                    _lblFilterLife1.Text = LanguageService.GetResourceString(_filter1.FilterTitle);
                    // A negative FilterLife is shown as an empty bar and a dash. For example, -1
                    // gives progress 0 and "-", while 42 gives progress 42 and "42 %".
                    _progressFilterLife1.Progress = _filter1.FilterLife < 0 ? 0 : _filter1.FilterLife;
                    _txtFilterLife1.Text = _filter1.FilterLife >= 0 ? $"{_filter1.FilterLife} %" : "-";
                    _layFilter1.Click += Filter1ItemClick;

                    // A second row appears only when there is more than one filter, and it shows
                    // the last one. With three filters, the middle one is not shown.
                    if (this.ViewModel?.Appliance?.Filters?.Count > 1)
                    {
                        _filter2 = this.ViewModel?.Appliance?.Filters?.LastOrDefault();
                        if (_filter2 != null)
                        {
                            _layFilter2.Visibility = ViewStates.Visible;
                            _filterSeparator2.Visibility = ViewStates.Visible;
                            _lblFilterLife2.Text = LanguageService.GetResourceString(_filter2.FilterTitle);
                            _progressFilterLife2.Progress = _filter2.FilterLife < 0 ? 0 : _filter2.FilterLife;

                            string filter2Life = string.Empty;
                            // Order matters here. A negative life shows "-" even for the Covid
                            // filter types, and only a non-negative life on CovidHFilter or
                            // CovidHVOCFilter shows the DeviceInformationNoFilter text instead of
                            // a percentage.
                            if (_filter2.FilterLife < 0)
                            {
                                filter2Life = "-";
                            }
                            else if (_filter2.FilterType == (int)ApplianceFilterType.CovidHFilter || _filter2.FilterType == (int)ApplianceFilterType.CovidHVOCFilter)
                            {
                                filter2Life = LanguageService.GetResourceString(StringKey.DeviceInformationNoFilter);
                            }
                            else
                            {
                                filter2Life = $"{_filter2.FilterLife} %";
                            }

                            _txtFilterLife2.Text = filter2Life;
                            // With two rows shown, the second separator becomes thick. In the
                            // other branches the first one does.
                            MakeSeparatorThick(_filterSeparator2);
                            _layFilter2.Click += Filter2ItemClick;
                        }
                        else
                        {
                            MakeSeparatorThick(_filterSeparator1);
                        }
                    }
                    else
                    {
                        // Only one filter exists, so the first row's separator is made thick.
                        MakeSeparatorThick(_filterSeparator1);
                    }
                }
            }
        }

        private void Filter1ItemClick(object sender, EventArgs e)
        {
            // Ignores the click if no filter has been stored for this row.
            if (_filter1 is null) return;
            this.ViewModel?.ShowFilterInformationCommand?.Execute(_filter1);
        }

        private void Filter2ItemClick(object sender, EventArgs e)
        {
            if (_filter2 is null) return;
            this.ViewModel?.ShowFilterInformationCommand?.Execute(_filter2);
        }

        /// <summary>
        /// The separator's parent must be a LinearLayout, because the params are cast to
        /// LinearLayout.LayoutParams. Reassigning the params is what makes the view lay out again
        /// with the new values.
        /// </summary>
        private void MakeSeparatorThin(View view)
        {
            var layoutParams = view.LayoutParameters as LinearLayout.LayoutParams;
            layoutParams.Height = Util.DpToPx(1);
            layoutParams.LeftMargin = 0;
            layoutParams.RightMargin = 0;
            view.LayoutParameters = layoutParams;
        }

        private void MakeSeparatorThick(View view)
        {
            var layoutParams = view.LayoutParameters as LinearLayout.LayoutParams;
            // The negative side margins let the thick block reach 24 dp further out on each side
            // than a thin separator.
            layoutParams.Height = Util.DpToPx(8);
            layoutParams.LeftMargin = -Util.DpToPx(24);
            layoutParams.RightMargin = -Util.DpToPx(24);
            view.LayoutParameters = layoutParams;
        }
    }
}
