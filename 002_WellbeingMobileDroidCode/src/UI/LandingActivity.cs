/*
 * Launcher entry screen shown full screen under the splash theme. It first passes any
 * launch-intent extras to the push handler, then sets up sign-in and register buttons that call
 * view-model commands. Once the view model reports AutoLoginChecked, ShowIntroIfNotPlayed does one
 * of two things. For auto-login it shows only the large logo; otherwise it shows the login
 * controls and starts a looping background video. It is called from both OnResume and the property
 * change, so whichever happens last applies it.
 */
using MvvmMobile.Core.Mvvm.Api;
using Android.Graphics;
using Android.Widget;
using System.ComponentModel;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Droid.Code.Common.UI;
using Android.App;
using Android.Media;
using WellbeingMobile.Droid.Code.Common.Push;
using WellbeingMobile.Droid.Code.Common.Helpers;

namespace WellbeingMobile.Droid.Code.UI
{
    [Activity(MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/SplashTheme")]
    [IntentFilter(new[] { Android.Content.Intent.ActionView }, Categories = new[] { Android.Content.Intent.CategoryDefault })]
    public class LandingActivity : WellbeingActivityBase<ILandingViewModel>, MediaPlayer.IOnPreparedListener
    {
        private ImageView _imgBackground, _imgBrandLogoSmall, _imgBrandLogo;
        private TextView _lblHeading;
        private Button _btnLogIn, _btnRegister;
        private VideoView _videoBackground;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Runs before base.OnCreate and before the layout is inflated.
            Util.MakeFullScreen(this);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_landing);

            //NOTE: This should not be here BUT 
            //There simply isn't another way to do it in Xamarin Push at this moment 
            if (Intent.Extras != null)
            {
                // Push payloads that arrive while the app is closed reach this launcher intent's
                // extras.
                WellbeingPushHandler.HandleIncomingMessage(Intent.Extras, false, false, ApplicationContext);
            }

            InitCommonUIElements();
            _imgBackground = FindViewById<ImageView>(Resource.Id.img_background);
            _videoBackground = FindViewById<VideoView>(Resource.Id.video_background);
            _imgBrandLogoSmall = FindViewById<ImageView>(Resource.Id.img_brand_logo_small);
            _imgBrandLogo = FindViewById<ImageView>(Resource.Id.img_brand_logo);
            _lblHeading = FindViewById<TextView>(Resource.Id.lbl_heading);

            _btnLogIn = FindViewById<Button>(Resource.Id.btn_login);
            _btnLogIn.Text = LanguageService.GetResourceString(Core.Models.StringKey.SigninButton);
            _btnLogIn.Click += (sender, e) =>
            {
                ViewModel.GoToLoginCommand?.Execute();
            };

            _btnRegister = FindViewById<Button>(Resource.Id.btn_register);
            _btnRegister.Text = LanguageService.GetResourceString(Core.Models.StringKey.LoginCreateAccountLink);
            _btnRegister.Click += (sender, e) =>
            {
                ViewModel?.GoToRegisterCommand?.Execute();
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Puts the still image back on every resume. OnPrepared hides it once the video is
            // ready, so the image covers the screen while the video loads.
            _imgBackground.Visibility = ViewStates.Visible;

            ShowIntroIfNotPlayed();
        }
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);
            if (e.PropertyName == nameof(ILandingViewModel.AutoLoginChecked))
            {
                ShowIntroIfNotPlayed();
            }
        }

        // Called by the MediaPlayer once the video set in PlayIntroVideo is ready. From then on
        // the video replays without end.
        public void OnPrepared(MediaPlayer mp)
        {
            _imgBackground.Visibility = ViewStates.Gone;
            mp.Looping = true;
        }

        private void ShowIntroIfNotPlayed()
        {
            // Returns early if the views have not been looked up yet or the auto-login check has
            // not finished. The other caller applies the layout later.
            if (_lblHeading == null || !ViewModel.AutoLoginChecked)
            {
                return;
            }

            // Example: IsAutoLogin true hides the small logo, the heading and both buttons and
            // shows only the large logo. False does the reverse and goes on to play the video.
            _imgBrandLogoSmall.Visibility = ViewModel.IsAutoLogin ? ViewStates.Gone : ViewStates.Visible;
            _lblHeading.Visibility = ViewModel.IsAutoLogin ? ViewStates.Gone : ViewStates.Visible;
            _btnRegister.Visibility = ViewModel.IsAutoLogin ? ViewStates.Gone : ViewStates.Visible;
            _btnLogIn.Visibility = ViewModel.IsAutoLogin ? ViewStates.Gone : ViewStates.Visible;
            _imgBrandLogo.Visibility = !ViewModel.IsAutoLogin ? ViewStates.Gone : ViewStates.Visible;

            if (ViewModel.IsAutoLogin)
            {
                return;
            }

            PlayIntroVideo();
        }

        private void PlayIntroVideo()
        {
            try
            {
                // The IsPlaying check stops a restart when this runs twice, for example on a
                // resume after the property change has already started the video. Any exception is
                // caught and dropped, which leaves the still background image in place.
                if (!_videoBackground.IsPlaying)
                {
                    _videoBackground.SetVideoPath(ViewModel.VideoUrl);
                    _videoBackground.SetOnPreparedListener(this);
                    _videoBackground.Start();
                }
            }
            catch
            {
            }
        }
    }
}
