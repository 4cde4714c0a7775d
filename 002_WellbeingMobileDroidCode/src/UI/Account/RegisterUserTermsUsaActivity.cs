/*
 * Shows the California privacy step of US registration, with one linked sentence. The placeholder
 * in the body text is replaced with the localized link text, and a LinkSpan over that text runs
 * ReadPrivacyCommand. Next, Previous and Exit run NextCommand, PrevCommand and ExitCommand.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Account
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RegisterUserTermsUsaActivity : WellbeingActivityBase<IRegisterUserTermsUsaViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.RegisterUser_Terms_USA_View);
            SetupUI();
        }

        private void SetupUI()
        {
            TextView lblHeading = FindViewById<TextView>(Resource.Id.lblTitle);
            lblHeading.Text = LanguageService.GetResourceString(StringKey.PrivacyAndTermsTitle);

            TextView txtSubTitle = FindViewById<TextView>(Resource.Id.txtSubTitle);
            txtSubTitle.Text = LanguageService.GetResourceString(StringKey.PrivacyAndTermsCaliforniaHeader);

            TextView txtPrivacyPolicy = FindViewById<TextView>(Resource.Id.txtPrivacyPolicy);
            // The link uses the field's own typeface, and LinkMovementMethod lets the span receive
            // taps.
            txtPrivacyPolicy.TextFormatted = CreatePrivacyPolicyLink(txtPrivacyPolicy.Typeface);
            txtPrivacyPolicy.MovementMethod = new LinkMovementMethod();

            // The button in the btnNext slot is labelled Next and moves the flow forward through
            // NextCommand.
            Button btnAgree = FindViewById<Button>(Resource.Id.btnNext);
            btnAgree.Text = LanguageService.GetResourceString(StringKey.NextButton);
            btnAgree.Click += (sender, e) => { ViewModel?.NextCommand?.Execute(); };

            ImageButton btnPrev = FindViewById<ImageButton>(Resource.Id.btnPrevious);
            btnPrev.Click += (sender, e) => { ViewModel?.PrevCommand?.Execute(); };
            ImageButton btnExit = FindViewById<ImageButton>(Resource.Id.btnExit);
            btnExit.Click += (sender, e) => { ViewModel.ExitCommand.Execute(); };
        }

        private SpannableString CreatePrivacyPolicyLink(Typeface linkType)
        {
            string text = LanguageService.GetResourceString(StringKey.PrivacyAndTermsBodyPlaceholderUS);
            string full = LanguageService.GetResourceString(StringKey.PrivacyAndTermsCaliforniaBody).Replace("{PrivacyAndTerms_Body_Placeholder_US}", text);

            // The span starts at the last occurrence of the link text and runs for its length. A
            // 9-character link text at index 50 covers 50 to 59, and ExclusiveExclusive keeps text
            // inserted at either edge out of the link.
            int startIndex = full.LastIndexOf(text, StringComparison.Ordinal);
            int length = text.Length;
            int endIndex = startIndex + length;

            SpannableString spannableString = new SpannableString(full);

            LinkSpan privacyLink = new LinkSpan(this, linkType, Resource.Color.tungsten_blue,
                (v) =>
                {
                    ViewModel.ReadPrivacyCommand.Execute();
                });
            spannableString.SetSpan(privacyLink, startIndex, endIndex, SpanTypes.ExclusiveExclusive);

            return spannableString;
        }
    }
}
