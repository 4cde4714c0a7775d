/*
 * Shows the cookie policy step of user registration, fixed to portrait. The screen has a title, a
 * subtitle in which the policy name is a tappable link, and buttons whose clicks forward to view
 * model commands. SetupUI fills the layout right after SetContentView. CreatePrivacyPolicyLink
 * builds the linked subtitle from two localized strings.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using System;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.Account;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Account
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class RegisterUserCookiesBrazilActivity : WellbeingActivityBase<IRegisterUserCookiesBrazilViewModel>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.account_registeruser_cookies_brazil);

            SetupUI();
        }

        private void SetupUI()
        {
            var lblTitle = FindViewById<TextView>(Resource.Id.lblTitle);
            lblTitle.Text = LanguageService.GetResourceString(StringKey.CookiePolicyHeader);

            var lblSubTitle = FindViewById<TextView>(Resource.Id.lblSubTitle);
            lblSubTitle.TextFormatted = CreatePrivacyPolicyLink(lblSubTitle.Typeface);
            // LinkMovementMethod is what lets a tap on the span reach LinkSpan; without it the
            // text is only styled.
            lblSubTitle.MovementMethod = new LinkMovementMethod();

            var btnNext = FindViewById<Button>(Resource.Id.btnNext);
            btnNext.Text = LanguageService.GetResourceString(StringKey.NextButton);
            // The null-conditional calls turn a click into a no-op when the view model or the
            // command is missing.
            btnNext.Click += (sender, e) => { ViewModel?.NextCommand?.Execute(); };

            var btnPrev = FindViewById<ImageButton>(Resource.Id.btnBack);
            btnPrev.Click += (sender, e) => { ViewModel?.PrevCommand?.Execute(); };

            var btnExit = FindViewById<ImageButton>(Resource.Id.btnHelp);
            // The button found under the help id runs ExitCommand.
            btnExit.Click += (sender, e) => { ViewModel?.ExitCommand?.Execute(); };
        }

        private SpannableString CreatePrivacyPolicyLink(Typeface linkType)
        {
            var header = LanguageService.GetResourceString(StringKey.CookiePolicyHeader);
            // Every {0} in the body is replaced with the header text, so the link label matches
            // the title shown above it.
            var txt = LanguageService.GetResourceString(StringKey.CookiePolicyBody).Replace("{0}", header);
            // LastIndexOf marks only the last occurrence. With a body of "See {0}. Read {0}", both
            // placeholders become the header, but only the second one is linked.
            var headerStart = txt.LastIndexOf(header, StringComparison.Ordinal);
            var headerLength = header.Length;
            var headerEnd = headerStart + headerLength;
            var sPannableWebLink = new SpannableString(txt);
            var verLink = new LinkSpan(this, linkType, Resource.Color.main_blue, v => { ViewModel?.ReadCookiePolicyCommand?.Execute(); });
            // ExclusiveExclusive keeps text inserted at either edge of the range outside the link.
            sPannableWebLink.SetSpan(verLink, headerStart, headerEnd, SpanTypes.ExclusiveExclusive);
            return sPannableWebLink;
        }
    }
}
