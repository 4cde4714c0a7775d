/*
 * Portrait-only screen where the user picks which product to set up. When the view model already
 * has a Configuration, OnCreate returns right after the base call and builds nothing. Otherwise it
 * inflates the selection layout, hides the top arrow button, and fills the header and the three
 * product labels and descriptions with localized strings from LanguageService. It then wires the
 * back button and the three product containers to view-model commands. Each handler uses
 * null-conditional calls, so a tap does nothing if the view model or its command is missing.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait,
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
              WindowSoftInputMode = SoftInput.AdjustPan)]
    public class StartProductSetupActivity : WellbeingActivityBase<IStartProductSetupViewModel>
    {
        /// <summary>
        /// Kept as a field, unlike the other two product containers, which are held only in locals
        /// while their handlers are attached.
        /// </summary>
        private View _layoutAspen;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // With a Configuration already set, no content view is set and no handlers are
            // attached, so none of this screen's layout is shown.
            if (ViewModel.Configuration != null)
            {
                return;
            }

            SetContentView(Resource.Layout.ProductSetup);

            var menuButton = FindViewById<ImageButton>(Resource.Id.btnArrowTop);
            // The layout includes a top arrow button that this screen hides.
            menuButton.Visibility = ViewStates.Gone;

            var headerText = FindViewById<TextView>(Resource.Id.lblHeader);
            headerText.Text = LanguageService.GetResourceString(StringKey.ProductSetupSelectHeader);

            var labelAspen = FindViewById<TextView>(Resource.Id.lblProductAspen);
            labelAspen.Text = LanguageService.GetResourceString(StringKey.SelectProductAirPurifier);
            var descriptionAspen = FindViewById<TextView>(Resource.Id.lblDescriptionAspen);
            descriptionAspen.Text = LanguageService.GetResourceString(StringKey.DeviceWellAMultiBranded);

            var labelHimalaya = FindViewById<TextView>(Resource.Id.lblProductHimalaya);
            // This label uses the same air-purifier string key as the Aspen entry; the two entries
            // differ only in their description strings.
            labelHimalaya.Text = LanguageService.GetResourceString(StringKey.SelectProductAirPurifier);
            var descriptionHimalaya = FindViewById<TextView>(Resource.Id.lblDescriptionHimalaya);
            descriptionHimalaya.Text = LanguageService.GetResourceString(StringKey.DevicePureAMultiBranded);

            var labelRobot = FindViewById<TextView>(Resource.Id.lblProductRobot);
            labelRobot.Text = LanguageService.GetResourceString(StringKey.SelectProductVacCleaner);
            var descriptionRobot = FindViewById<TextView>(Resource.Id.lblDescriptionRobot);
            descriptionRobot.Text = LanguageService.GetResourceString(StringKey.DevicePureiMultiBranded);

            var backButton = FindViewById<ImageButton>(Resource.Id.btnBack);
            // Back goes through the view model's PrevCommand rather than finishing the activity
            // here.
            backButton.Click += (object o, EventArgs arg) =>
                                {
                                    ViewModel?.PrevCommand?.Execute();
                                };

            //Go to the Aspen setup
            _layoutAspen = FindViewById<View>(Resource.Id.buttonContainerAspen);
            _layoutAspen.Click += (object o, EventArgs arg) =>
                                  {
                                      ViewModel?.SetupAspenCommand?.Execute();
                                  };

            //Go to the Himalaya setup
            var layoutHimalaya = FindViewById<View>(Resource.Id.buttonContainerHimalaya);
            layoutHimalaya.Click += (object o, EventArgs arg) =>
                                    {
                                        ViewModel?.SetupHimalayaCommand?.Execute();
                                    };

            //Go to the Robot setup
            var layoutRobot = FindViewById<View>(Resource.Id.buttonContainerRobot);
            layoutRobot.Click += (object o, EventArgs arg) =>
                                 {
                                     ViewModel?.SetupRobotCommand?.Execute();
                                 };
        }
    }
}
