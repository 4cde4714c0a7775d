/*
 * Shows the pre-setup good-to-know step, with camera, geotag and Wi-Fi information. OnViewCreated
 * only sets isViewCreated. The controls are found, filled and wired in SetupUI, which runs when
 * the view model raises a change for Loaded after the view exists. Next and Prev each set their
 * flag, Exit passes exitStateMachine instead, and all three then call
 * ParentViewModel.ExecuteState. The hardware back press acts like Prev.
 */
using Android.OS;
using Android.Widget;
using Android.Views;
using WellbeingMobile.Core.ViewModels.ProductSetup;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.Common.StateMachine;
using System.ComponentModel;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Models;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class ShowPreSetupGoodToKnowFragment : WellbeingFragmentBase<IStateMachineViewModel, IShowPreSetupGoodToKnowState>
    {
        private bool isViewCreated = false;

        private ImageButton _btnPrev;

        private Button _btnNext;

        private ImageButton _btnExit;

        private TextView _lblHeading;

        private TextView _lblCamera;

        private TextView _lblGeoTag;

        private TextView _lblWiFi;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.PreSetup_GoodToKnow, container, false);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            isViewCreated = true;
        }

        public override bool OnBackPressed()
        {
            ViewModel.GoToPreviousState = true;
            ParentViewModel.ExecuteState();
            return true;
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // A Loaded notification that arrives with no view model, or before OnViewCreated, is
            // dropped. SetupUI runs only for one that arrives after both are in place.
            if (ViewModel != null && isViewCreated && e.PropertyName == nameof(ViewModel.Loaded))
            {
                SetupUI();
            }
        }

        /// <summary>
        /// SetupUI reads View directly, so it relies on the isViewCreated check in its caller to
        /// have a view to search.
        /// </summary>
        void SetupUI()
        {
            // Heading
            _lblHeading = View.FindViewById<TextView>(Resource.Id.lblHeading);
            _lblHeading.Text = ViewModel.Heading;
            // Next Button
            _btnNext = View.FindViewById<Button>(Resource.Id.btnNext);
            _btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
            _btnNext.Click += (o, arg) =>
            {
                ViewModel.GoToNextState = true;
                ParentViewModel.ExecuteState();
            };

            // Button Prev
            _btnPrev = View.FindViewById<ImageButton>(Resource.Id.btnPrev);
            _btnPrev.Click += (o, arg) =>
            {
                ViewModel.GoToPreviousState = true;
                ParentViewModel.ExecuteState();
            };
            // Button Exit
            _btnExit = View.FindViewById<ImageButton>(Resource.Id.btnExit);
            _btnExit.Click += (o, arg) =>
            {
                ParentViewModel.ExecuteState(exitStateMachine: true);
            };


            // Instructions
            _lblCamera = View.FindViewById<TextView>(Resource.Id.lblCamera);
            _lblCamera.Text = ViewModel.CameraInfo;
            _lblGeoTag = View.FindViewById<TextView>(Resource.Id.lblGeoTag);

            // Check if it is an purifier appliance - Geotag information hidden for now
            if (ViewModel.IsPurifier)
            {
                // Purifiers get GeoTagInfo in the geotag label. For other appliances the geotag
                // icon and label are both set Gone, so neither takes space.
                _lblGeoTag.Text = ViewModel.GeoTagInfo;
            }
            else
            {
                // Hide
                View.FindViewById<ImageView>(Resource.Id.imgGeoTag).Visibility = ViewStates.Gone;
                _lblGeoTag.Visibility = ViewStates.Gone;
            }
            // Wi-Fi info is set for every appliance type, after the geotag branch.
            _lblWiFi = View.FindViewById<TextView>(Resource.Id.lblWiFi);
            _lblWiFi.Text = ViewModel.WiFiInfo;
        }
    }
}
