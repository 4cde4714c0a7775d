/*
 * Standalone test screen for the RoundedButton control: one rounded button under test, plus two
 * plain buttons that turn its spinner on and off.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using MvvmMobile.Core.Mvvm;
using MvvmMobile.Droid.Extensions;
using WellbeingMobile.Core;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Mvvm;
using WellbeingMobile.Core.Services.ControlTesting;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using MvvmMobile.Core.Mvvm.Api;
using System.ComponentModel;
using Android.Widget;
using Android.Runtime;

namespace WellbeingMobile.Droid.Code.UI
{
    [Activity]
    public class ControlTestingActivity : WellbeingActivityBase<IControlTestingViewModel>
    {
        /// <summary>
        /// The control under test. Its spinner state is driven only by the two buttons below.
        /// </summary>
        private RoundedButton _button;
        private Button _btnSpinOn, _btnSpinOff;

        protected override void OnCreate(Bundle aSavedInstanceState)
        {
            base.OnCreate(aSavedInstanceState);
            SetContentView(Resource.Layout.activity_control_testing);

            _button = FindViewById<RoundedButton>(Resource.Id.button);
            // Fixed label, not looked up through LanguageService like the text on the other
            // screens.
            _button.Text = "TEST!";
            _button.Click += (s, e) =>
            {
            };

            // ShowSpinner and HideSpinner can be pressed in any order or repeatedly. This screen
            // keeps no record of which was called last.
            _btnSpinOn = FindViewById<Button>(Resource.Id.btn_spin_on);
            _btnSpinOn.Click += (s, e) =>
            {
                _button.ShowSpinner();
            };

            _btnSpinOff = FindViewById<Button>(Resource.Id.btn_spin_off);
            _btnSpinOff.Click += (s, e) =>
            {
                _button.HideSpinner();
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);
        }
    }
}
