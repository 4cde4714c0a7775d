/*
 * Asks the user to choose between a China region and a rest-of-world region before confirming.
 * Tapping either box only writes SelectedRegion on the view model. The resulting property change
 * comes back through ViewModel_PropertyChanged, which refreshes the check marks and the confirm
 * button's enabled state. Confirm and more-info taps are forwarded to view-model commands.
 */
using MvvmMobile.Core.Mvvm.Api;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.ComponentModel;
using WellbeingMobile.Core;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI
{
    [Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class IsUserInChinaActivity : WellbeingActivityBase<IIsUserInChinaViewModel>
    {
        private ImageView _imgCheckChina;
        private ImageView _imgCheckRest;
        private Button _btnConfirm;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_is_user_in_china);

            SetUpUI();
        }

        /// <summary>
        /// All texts are set once here from LanguageService when the screen is created.
        /// </summary>
        private void SetUpUI()
        {
            FindViewById<TextView>(Resource.Id.lbl_heading).Text = LanguageService.GetResourceString(Core.Models.StringKey.RegisterConfirmRegionHeader);
            FindViewById<TextView>(Resource.Id.lbl_sub_heading).Text = LanguageService.GetResourceString(Core.Models.StringKey.RegisterConfirmRegionBody);

            FindViewById<TextView>(Resource.Id.lbl_txt_china).Text = LanguageService.GetResourceString(Core.Models.StringKey.RegionNameChina);
            FindViewById<TextView>(Resource.Id.lbl_txt_rest).Text = LanguageService.GetResourceString(Core.Models.StringKey.RegionNameRestofworld);

            // The whole box is the tap target, not just the check image. Tapping the region that
            // is already selected still assigns the property.
            FindViewById(Resource.Id.view_box_china).Click += (sender, e) =>
            {
                ViewModel.SelectedRegion = IsUserInChinaViewModel.Region.China;
            };

            FindViewById(Resource.Id.view_box_rest).Click += (sender, e) =>
            {
                ViewModel.SelectedRegion = IsUserInChinaViewModel.Region.RestOfWorld;
            };

            // The check images and the confirm button keep the layout's default states until the
            // first SelectedRegion change arrives.
            _imgCheckChina = FindViewById<ImageView>(Resource.Id.img_check_china);
            _imgCheckRest = FindViewById<ImageView>(Resource.Id.img_check_rest);

            _btnConfirm = FindViewById<Button>(Resource.Id.btn_confirm);
            _btnConfirm.Text = LanguageService.GetResourceString(Core.Models.StringKey.ConfirmButton);
            // Passes true as the command parameter. The null-conditional calls make a tap do
            // nothing if the view model or command is null.
            _btnConfirm.Click += (sender, e) =>
            {
                ViewModel?.ConfirmCountryCommand?.Execute(true);
            };

            var btnMoreInfo = FindViewById<Button>(Resource.Id.btn_more_info);
            btnMoreInfo.Text = LanguageService.GetResourceString(Core.Models.StringKey.RegisterConfirmRegionMoreInfoButton);
            btnMoreInfo.Click += (sender, e) =>
            {
                ViewModel?.GoToCloudExplanationCommand?.Execute();
            };
        }

        /// <summary>
        /// Reacts only to SelectedRegion. The confirm button's enabled state comes from
        /// CanExecute(null). Exactly one check mark is shown for China or RestOfWorld, and any
        /// other region value hides both.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);
            if (e.PropertyName == nameof(ViewModel.SelectedRegion))
            {
                _btnConfirm.Enabled = ViewModel.ConfirmCountryCommand.CanExecute(null);
                switch(ViewModel.SelectedRegion)
                {
                    case IsUserInChinaViewModel.Region.China:
                        _imgCheckChina.Visibility = ViewStates.Visible;
                        _imgCheckRest.Visibility = ViewStates.Gone;
                        break;
                    case IsUserInChinaViewModel.Region.RestOfWorld:
                        _imgCheckRest.Visibility = ViewStates.Visible;
                        _imgCheckChina.Visibility = ViewStates.Gone;
                        break;
                    default:
                        _imgCheckChina.Visibility = ViewStates.Gone;
                        _imgCheckRest.Visibility = ViewStates.Gone;
                        break;
                }
            }
        }
    }
}
