/*
 * Shows a purifier notice screen whose title, description and button text come from the view
 * model, with an image chosen by appliance model. The screen closes itself when either the close
 * button or the main button is tapped. OnCreate inflates the layout before SetUpUI looks up its
 * views. Later property changes update only the appliance name and the image.
 */
using System.ComponentModel;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class
        PurifierPMTooHighActivity : WellbeingActivityBase<IPurifierPMTooHighViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_purifier_pm_too_high);
            SetUpUI();
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(IPurifierPMTooHighViewModel.ApplianceName):
                    FindViewById<TextView>(Resource.Id.tv_appliance_name).Text = ViewModel.ApplianceName;
                    break;
                case nameof(IPurifierPMTooHighViewModel.ApplianceModel):
                    // If the layout has no image view with this id, the handler returns without
                    // updating anything.
                    if (FindViewById<ImageView>(Resource.Id.img_applicance_model) is not ImageView img) return;
                    // Only SnapAE gets "pm_too_high"; every other model value falls back to
                    // "pm_too_high_aspen", the same rule SetUpUI applies on creation.
                    img.SetImageByName(ViewModel.ApplianceModel ==
                                       ApplianceModel.SnapAE
                        ? "pm_too_high"
                        : "pm_too_high_aspen");
                    break;
            }
        }

        private void SetUpUI()
        {
            // Header, Body and Done are read once here; ViewModel_PropertyChanged has no case for
            // them, so later changes to them don't reach the screen.
            FindViewById<TextView>(Resource.Id.tv_title).Text = ViewModel.Header;
            FindViewById<TextView>(Resource.Id.tv_description).Text = ViewModel.Body;
            if (FindViewById<ImageView>(Resource.Id.img_applicance_model) is ImageView img)
            {
                img.SetImageByName(ViewModel.ApplianceModel == ApplianceModel.SnapAE
                    ? "pm_too_high"
                    : "pm_too_high_aspen");
            }
            
            var imgBack = FindViewById<ImageButton>(Resource.Id.img_back);
            // Invisible hides the back button but keeps the space it takes in the layout.
            imgBack.Visibility = Android.Views.ViewStates.Invisible;
            
            var btnClose = FindViewById<ImageButton>(Resource.Id.ib_close);
            btnClose.Click += (sender, e) =>
            {
                Finish();
            };
            
            // Both buttons only finish the activity; neither one calls into the view model.
            var btnTry = FindViewById<Button>(Resource.Id.btn_try);
            btnTry.Text = ViewModel.Done;
            btnTry.Click += (sender, e) =>
            {
                Finish();
            };
        }
    }
}
