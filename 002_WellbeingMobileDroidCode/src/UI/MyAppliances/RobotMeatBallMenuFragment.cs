/*
 * Builds the appliance menu screen. It shows the name, the robot language, a remote mute switch
 * and an unsaved-map indicator, plus rows for maps, product information, notifications, user
 * manual, robot language, web shop, rename and removal. SetUpUI runs from OnViewCreated. It finds
 * the views, fills the fixed labels from the language service, and wires each row to a view model
 * command. It then calls DisplayData to show any appliance already loaded. Later view model
 * changes reach the same fields through ViewModel_PropertyChanged, each behind a null check,
 * because events can arrive before SetUpUI has found the views.
 */
using System;
using System.ComponentModel;
using Android.OS;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Exceptions.Rules;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.UI.Base;
using ViewExtensions = WellbeingMobile.Droid.Code.Common.Helpers.ViewExtensions;


namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    public class RobotMeatBallMenuFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IRobotMeatBallMenuViewModel>
    {
        #region Private members

        /// <summary>
        /// Found in SetUpUI and null before it runs; the property handler and DisplayData check
        /// these before writing.
        /// </summary>
        private TextView _txtApplianceName;
        private TextView _txtRobotLanguage;
        private Switch _toggleMute;
        private TextView _lblMaps;
        private View _unsavedMapCherry;

        #endregion


        #region Xamarin.Android Overrides

        /// <inheritdoc />
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_myappliances_robotmeatballmenu, null);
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
        }

        /// <summary>
        /// Each event names a single property, so at most one branch applies, and a return inside a
        /// branch only ends handling of that event. The Appliance branch has no guard of its own,
        /// because DisplayData checks both the appliance and the views.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IRobotMeatBallMenuViewModel.Appliance))
            {
                DisplayData();
            }

            if (e.PropertyName == nameof(IRobotMeatBallMenuViewModel.IsRobotMute))
            {
                if (_toggleMute == null)
                {
                    return;
                }

                _toggleMute.Checked = ViewModel.IsRobotMute;
            }

            if (e.PropertyName == nameof(IRobotMeatBallMenuViewModel.CurrentRobotLanguage))
            {
                if (_txtRobotLanguage == null)
                {
                    return;
                }

                _txtRobotLanguage.Text = ViewModel.CurrentRobotLanguage;
            }

            // ShowCherry drives the indicator on the maps row: visible when true, and removed from
            // layout when false.
            if (e.PropertyName == nameof(IRobotMeatBallMenuViewModel.ShowCherry))
            {
                if (_unsavedMapCherry == null)
                {
                    return;
                }

                _unsavedMapCherry.Visibility = ViewModel.ShowCherry ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        #endregion


        #region Private methods

        private void SetUpUI()
        {
            // Set appbar properties
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.DeviceInformation));

            var tvRemoteMuteTitle = View.FindViewById<TextView>(Resource.Id.tvRemoteMuteTitle);
            tvRemoteMuteTitle.Text = LanguageService.GetResourceString(StringKey.RemoteMuteRobot);

            var tvRemoteMuteBody = View.FindViewById<TextView>(Resource.Id.tvRemoteMuteBody);
            tvRemoteMuteBody.Text = LanguageService.GetResourceString(StringKey.RemoteMuteRobotDescription);

            _toggleMute = View.FindViewById<Switch>(Resource.Id.toggleMuteRobot);
            _toggleMute.WhenClicked(SetMuteClick);

            _txtApplianceName = View.FindViewById<TextView>(Resource.Id.tvApplianceName);
            _txtRobotLanguage = View.FindViewById<TextView>(Resource.Id.tvRobotLanguage);

            var tvName = View.FindViewById<TextView>(Resource.Id.tvNameTitle);
            tvName.Text = LanguageService.GetResourceString(StringKey.ApplianceName);

            var tvRobotLanguage = View.FindViewById<TextView>(Resource.Id.tvRobotLanguageTitle);
            tvRobotLanguage.Text = LanguageService.GetResourceString(StringKey.ProfileApplianceRobotLanguage);

            _lblMaps = View.FindViewById<TextView>(Resource.Id.lblMaps);
            _lblMaps.Text = LanguageService.GetResourceString(StringKey.MenuItemMaps);

            var maps = View.FindViewById<View>(Resource.Id.btnMaps);
            maps.WhenClicked(ShowMapsClick);

            _unsavedMapCherry = View.FindViewById<View>(Resource.Id.cherry);
            // Set here from the current value, because a ShowCherry change raised before this
            // point found no view and was skipped.
            _unsavedMapCherry.Visibility = ViewModel.ShowCherry ? ViewStates.Visible : ViewStates.Gone;

            var productInfo = View.FindViewById<TextView>(Resource.Id.tvProductInformation);
            productInfo.Text = LanguageService.GetResourceString(StringKey.ApplianceInformationTitle);
            productInfo.WhenClicked(ShowProductInformationClick);

            var userManual = View.FindViewById<View>(Resource.Id.btnUserManual);
            userManual.WhenClicked(ShowUserManualClick);

            var robotLanguage = View.FindViewById<View>(Resource.Id.btnRobotLanguage);
            robotLanguage.WhenClicked(ShowRobotLanguageClick);

            var webshop = View.FindViewById<View>(Resource.Id.btnWebshop);
            // WebShopLinkEnabled is read only here. When it is false the row is hidden and gets no
            // click handler, and later changes to the flag do not alter the row.
            if (ViewModel.WebShopLinkEnabled)
            {
                webshop.Visibility = ViewStates.Visible;
                var webShopText = View.FindViewById<TextView>(Resource.Id.tvWebshop);
                webShopText.Text = LanguageService.GetResourceString(StringKey.MenuItemWebshop);
                webshop.WhenClicked(WebShopClick);
            }
            else
            {
                webshop.Visibility = ViewStates.Gone;
            }

            var tvNotificationTitle = View.FindViewById<TextView>(Resource.Id.tvNotificationTitle);
            tvNotificationTitle.Text = LanguageService.GetResourceString(StringKey.MenuItemNotifications);
            tvNotificationTitle.WhenClicked(ShowNotificationsClick);

            var btnUserManual = View.FindViewById<TextView>(Resource.Id.tvUserManual);
            btnUserManual.Text = LanguageService.GetResourceString(StringKey.MenuItemUserGuide);

            var btnRemoveProduct = View.FindViewById<TextView>(Resource.Id.tvRemoveProduct);
            btnRemoveProduct.Text = LanguageService.GetResourceString(StringKey.ProfileApplianceRemoveAppliance);
            btnRemoveProduct.WhenClicked(RemoveProductClick);

            var rename = View.FindViewById<View>(Resource.Id.btnName);
            rename.WhenClicked(RenameProductClick);

            // Covers an appliance loaded before the views existed, whose Appliance change
            // DisplayData skipped at the time.
            DisplayData();
        }

        /// <summary>
        /// Sends the Checked state the switch has when the click is handled. The stored mute value
        /// lives in the view model and reaches the switch through IsRobotMute.
        /// </summary>
        private void SetMuteClick(object sender, EventArgs e)
        {
            if (_toggleMute == null)
            {
                return;
            }

            ViewModel?.SetMuteCommand?.Execute(_toggleMute.Checked);
        }

        /// <summary>
        /// This and the handlers below only run their matching view model command; a null view
        /// model or command makes the click do nothing.
        /// </summary>
        private void ShowProductInformationClick(object sender, EventArgs e)
        {
            ViewModel?.ShowProductInformationCommand?.Execute();
        }

        private void ShowNotificationsClick(object sender, EventArgs e)
        {
            ViewModel?.ShowNotificationsCommand?.Execute();
        }

        private void ShowMapsClick(object sender, EventArgs e)
        {
            ViewModel?.ShowMapsCommand?.Execute();
        }

        private void RenameProductClick(object sender, EventArgs e)
        {
            ViewModel?.RenameProductCommand?.Execute();
        }

        private void ShowRobotLanguageClick(object sender, EventArgs e)
        {
            ViewModel?.ShowRobotLanguageCommand?.Execute();
        }

        private void WebShopClick(object sender, EventArgs e)
        {
            ViewModel?.WebShopCommand?.Execute();
        }

        private void ShowUserManualClick(object sender, EventArgs e)
        {
            ViewModel?.ShowUserManualCommand?.Execute();
        }

        private void RemoveProductClick(object sender, EventArgs e)
        {
            ViewModel?.RemoveProductCommand?.Execute();
        }

        private void DisplayData()
        {
            // Nothing is shown until an appliance is present and the views exist; the name,
            // language and mute state are all written together.
            if (ViewModel.Appliance != null && _txtApplianceName != null && _txtRobotLanguage != null && _toggleMute != null)
            {
                // Name and language come from the view model as they stand, so a null
                // ApplianceName or CurrentRobotLanguage leaves the text empty.
                _txtApplianceName.Text = ViewModel?.Appliance?.ApplianceName;
                _txtRobotLanguage.Text = ViewModel?.CurrentRobotLanguage;
                _toggleMute.Checked = ViewModel.IsRobotMute;
            }
        }
        #endregion
    }
}
