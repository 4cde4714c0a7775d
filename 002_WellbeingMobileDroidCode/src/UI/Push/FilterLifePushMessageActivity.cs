/*
 * Shows a filter life notice and keeps it in step with its view model. SetUpUI fills every view
 * once after the layout is set, and the PropertyChanged override rewrites only the view that a
 * changed property feeds. The close icon and the cancel button both run CancelCommand. The webshop
 * button runs WebShopCommand and is shown only while WebShopEnabled is true.
 */
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.Push;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Push
{
    /// <summary>
    /// Fixed to portrait; because orientation and screen size changes are declared as handled,
    /// Android keeps this activity instead of recreating it when they happen.
    /// </summary>
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class FilterLifePushMessageActivity : WellbeingActivityBase<IFilterLifePushMessageViewModel>
    {
        /// <summary>
        /// Full-screen notice opened from a filter life push message: the purifier's name, the
        /// filter image, title and body from the view model, a webshop button when the shop can
        /// sell the filter, and a cancel button.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_filter_life_push_message);
            // Must follow SetContentView: FindViewById searches the content layout, so before it
            // every lookup gives null and the text assignments would throw.
            SetUpUI();
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(IFilterLifePushMessageViewModel.Title):
                    FindViewById<TextView>(Resource.Id.tv_title).Text = ViewModel.Title;
                    break;
                case nameof(IFilterLifePushMessageViewModel.Body):
                    FindViewById<TextView>(Resource.Id.tv_description).Text = ViewModel.Body;
                    break;
                case nameof(IFilterLifePushMessageViewModel.FilterImage):
                    // A missing image view ends the handler; as this is the last case, that has
                    // the same effect as break.
                    if (FindViewById<ImageView>(Resource.Id.img_filter) is not ImageView img) return;
                    img.SetImageByName(ViewModel.FilterImage);
                    break;
                case nameof(IFilterLifePushMessageViewModel.Appliance):
                    // WebShopEnabled is worked out from the appliance, so both follow it.
                    FindViewById<TextView>(Resource.Id.tv_appliance_name).Text = ViewModel.Appliance?.ApplianceName;
                    FindViewById<Button>(Resource.Id.btn_webshop).Visibility = ViewModel.WebShopEnabled ? ViewStates.Visible : ViewStates.Gone;
                    break;
            }
        }

        private void SetUpUI()
        {
            // With no appliance the name is null and the label shows nothing.
            FindViewById<TextView>(Resource.Id.tv_appliance_name).Text = ViewModel.Appliance?.ApplianceName;
            FindViewById<TextView>(Resource.Id.tv_title).Text = ViewModel.Title;
            FindViewById<TextView>(Resource.Id.tv_description).Text = ViewModel.Body;
            // The image name is empty when the payload had no message.
            if (FindViewById<ImageView>(Resource.Id.img_filter) is ImageView img && !string.IsNullOrEmpty(ViewModel.FilterImage))
            {
                img.SetImageByName(ViewModel.FilterImage);
            }

            var btnClose = FindViewById<ImageButton>(Resource.Id.ib_close);
            btnClose.Click += (sender, e) =>
            {
                ViewModel.CancelCommand?.Execute();
            };

            var btnWebshop = FindViewById<Button>(Resource.Id.btn_webshop);
            // Button labels are set from the language service rather than taken from the layout.
            btnWebshop.Text = LanguageService.GetResourceString(StringKey.ButtonWebshop);
            // This sets only the initial visibility; the Appliance case in the property handler
            // sets it again when the appliance changes.
            btnWebshop.Visibility = ViewModel.WebShopEnabled ? ViewStates.Visible : ViewStates.Gone;
            btnWebshop.Click += (sender, e) =>
            {
                ViewModel.WebShopCommand?.Execute();
            };

            var btnCancel = FindViewById<Button>(Resource.Id.btn_cancel);
            btnCancel.Text = LanguageService.GetResourceString(StringKey.CancelButton);
            btnCancel.Click += (sender, e) =>
            {
                ViewModel.CancelCommand?.Execute();
            };
        }
    }
}
