/*
 * Shows the privacy and terms step and records the user's consent. SetupUI picks one of two
 * layouts from HasTCFlag. One has two checkboxes, one for the terms and one for the privacy
 * policy, each with a tappable link in its label; the other is a legacy paragraph carrying both
 * links. New users also get a marketing checkbox. Checkbox changes are written straight to the
 * view model, whose AgreeButtonEnabled notification enables the Agree button. The three Create
 * methods build SpannableStrings that put a LinkSpan over the inserted link text, so taps run
 * ReadLegalCommand or ReadPrivacyCommand.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels.Account;
using Color = Android.Graphics.Color;
using WellbeingMobile.Droid.Code.Common.UI;
using Android.Text.Method;
using Android.Text;
using Android.Graphics;

namespace WellbeingMobile.Droid.Code.UI.Account
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class RegisterUserTermsActivity : WellbeingActivityBase<IRegisterUserTermsViewModel>
    {
        private Button _btnAgree;
        private ImageButton _btnPrev;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.RegisterOrEditUser_Terms_View);
            SetupUI();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Re-reads the flag on every resume, not only when a notification arrives, so the
            // button matches the view model after another screen has been on top.
            _btnAgree.Enabled = ViewModel.AgreeButtonEnabled;
        }

        public override void OnBackPressed()
        {
            // Back goes through PrevCommand, and the base method is not called, so the default
            // back handling does not run on this screen.
            ViewModel?.PrevCommand?.Execute();
        }

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case nameof(ViewModel.AgreeButtonEnabled):
                    _btnAgree.Enabled = ViewModel.AgreeButtonEnabled;
                    break;
                default:
                    break;
            }
        }

        private void SetupUI()
        {
            TextView lblHeading = FindViewById<TextView>(Resource.Id.lblTitle);
            lblHeading.Text = LanguageService.GetResourceString(StringKey.PrivacyAndTermsTitle);

            View tcLayout = FindViewById<View>(Resource.Id.layout_checkboxes_tc);
            View legacyLayout = FindViewById<View>(Resource.Id.layout_checkbox_legacy);
            // HasTCFlag shows the checkbox layout and hides the legacy one; without it the reverse
            // applies.
            if (ViewModel.HasTCFlag)
            {
                tcLayout.Visibility = ViewStates.Visible;
                legacyLayout.Visibility = ViewStates.Gone;

                var tvContinueUsing = FindViewById<TextView>(Resource.Id.tvPrivacyAndTermsContinueUsingApp);
                // Existing users see a note about continuing to use the app; for new users the
                // note is emptied and hidden.
                tvContinueUsing.Text = ViewModel.IsNewUser ? string.Empty : LanguageService.GetResourceString(StringKey.PrivacyAndTermsContinueUsingApp);
                tvContinueUsing.Visibility = ViewModel.IsNewUser ? ViewStates.Gone : ViewStates.Visible;

                var cbAgreeTerms = FindViewById<CheckBox>(Resource.Id.cbAgreeTerms);
                // Each checkbox starts from its view model flag, and each toggle writes the new
                // state back to that flag.
                cbAgreeTerms.Checked = ViewModel.AcceptApacTCFlag.Value;
                cbAgreeTerms.CheckedChange += (sender, e) =>
                {
                    ViewModel.AcceptApacTCFlag.Value = e.IsChecked;
                };
                var tvAgreeTerms = FindViewById<TextView>(Resource.Id.tvAgreeTerms);
                // The heading's typeface is reused for the link text.
                tvAgreeTerms.TextFormatted = CreateAgreeTermsAndConditionsTextForApac(lblHeading.Typeface);
                // LinkMovementMethod is needed for the clickable span in the label to receive
                // taps.
                tvAgreeTerms.MovementMethod = new LinkMovementMethod();
                var cbAgreePP = FindViewById<CheckBox>(Resource.Id.cbAgreePrivacyPolicy);
                cbAgreePP.Checked = ViewModel.AcceptApacPrivacyPolicyFlag.Value;
                cbAgreePP.CheckedChange += (sender, e) =>
                {
                    ViewModel.AcceptApacPrivacyPolicyFlag.Value = e.IsChecked;
                };
                var tvAgreePP = FindViewById<TextView>(Resource.Id.tvAgreePrivacyPolicy);
                tvAgreePP.TextFormatted = CreateAgreePrivacyPolicyTextForApac(lblHeading.Typeface);
                tvAgreePP.MovementMethod = new LinkMovementMethod();
                var tvMoreInfo = FindViewById<TextView>(Resource.Id.tvMoreInfo);
                var localCoName = LanguageService.GetResourceString(ViewModel.LocalCompanyName);
                // The placeholder token in the more-info text is replaced with the localized
                // company name, which is looked up using ViewModel.LocalCompanyName as the key.
                tvMoreInfo.Text = LanguageService.GetResourceString(StringKey.PrivacyAndTermsAgreePrivacyCheckboxInfo).Replace("{PrivacyAndTerms_LocalCorp_}", localCoName);
            }
            else
            {
                tcLayout.Visibility = ViewStates.Gone;
                legacyLayout.Visibility = ViewStates.Visible;

                TextView lblBody = FindViewById<TextView>(Resource.Id.tvPrivacyPolicy);
                // Legacy layout: one paragraph whose two links come from
                // CreateTermsAndConditionsTextForOthers.
                lblBody.TextFormatted = CreateTermsAndConditionsTextForOthers(lblHeading.Typeface);
                lblBody.MovementMethod = new LinkMovementMethod();
            }

            CheckBox cb = FindViewById<CheckBox>(Resource.Id.cbAcceptMarketing);
            TextView tvMarketingLabel = FindViewById<TextView>(Resource.Id.tvMarketingCheckboxLabel);
            TextView tvMarketingInfo = FindViewById<TextView>(Resource.Id.tvMarketingCheckboxInfo);
            // The marketing handler is attached only for new users. For others the checkbox is
            // hidden below, so this screen never changes their marketing flag.
            if (ViewModel.IsNewUser)
            {
                cb.Checked = ViewModel.AcceptMarketingFlag;
                cb.CheckedChange += (sender, e) =>
                {
                    ViewModel.AcceptMarketingFlag = e.IsChecked;
                };
                tvMarketingLabel.Text = ViewModel.IsBrazil
                    ? LanguageService.GetResourceString(StringKey.PrivacyAndTermsCheckboxBR)
                    : LanguageService.GetResourceString(StringKey.PrivacyAndTermsCheckbox);
                tvMarketingInfo.Text = LanguageService.GetResourceString(StringKey.PrivacyAndTermsCheckboxInfo);
            }


            // All three marketing views follow the same IsNewUser test, whichever branch above
            // ran.
            cb.Visibility = ViewModel.IsNewUser ? ViewStates.Visible : ViewStates.Gone;
            tvMarketingLabel.Visibility = ViewModel.IsNewUser ? ViewStates.Visible : ViewStates.Gone;
            tvMarketingInfo.Visibility = ViewModel.IsNewUser ? ViewStates.Visible : ViewStates.Gone;

            _btnAgree = FindViewById<Button>(Resource.Id.btnAgree);
            _btnAgree.Text = LanguageService.GetResourceString(StringKey.IAgreeButton);
            _btnAgree.Click += (sender, e) => { ViewModel?.AgreeCommand?.Execute(); };
            _btnPrev = FindViewById<ImageButton>(Resource.Id.btnPrevious);
            _btnPrev.Click += (sender, e) => { ViewModel?.PrevCommand?.Execute(); };
            ImageButton btnExit = FindViewById<ImageButton>(Resource.Id.btnExit);
            btnExit.Click += (sender, e) => { ViewModel?.ExitCommand?.Execute(); };
        }

        /// <summary>
        /// Builds the terms checkbox label. The placeholder token in the localized sentence is
        /// replaced with the localized link text, and a LinkSpan over that text runs
        /// ReadLegalCommand.
        /// </summary>
        private SpannableString CreateAgreeTermsAndConditionsTextForApac(Typeface linkType)
        {
            string legalText = LanguageService.GetResourceString(StringKey.PrivacyAndTermsBodyPlaceholder1);
            string full = LanguageService
                .GetResourceString(StringKey.PrivacyAndTermsAgreeTermsCheckbox)
                .Replace("{PrivacyAndTerms_Body_Placeholder1}", legalText);

            // The span starts at the last occurrence of the link text, so if the sentence repeats
            // those words earlier, only the final copy is linked. For example, a 12-character link
            // text found at index 28 gives a span from 28 to 40.
            int startIndexOfLegalLink = full.LastIndexOf(legalText, StringComparison.Ordinal);
            int lengthLegalLinkText = legalText.Length;
            int endIndexLegalText = startIndexOfLegalLink + lengthLegalLinkText;

            SpannableString spannableString = new SpannableString(full);

            LinkSpan legalLink = new LinkSpan(this, linkType, Resource.Color.tungsten_blue,
                (v) =>
                {
                    ViewModel?.ReadLegalCommand?.Execute();
                });
            // ExclusiveExclusive keeps text inserted at either edge outside the link.
            spannableString.SetSpan(legalLink, startIndexOfLegalLink, endIndexLegalText, SpanTypes.ExclusiveExclusive);

            return spannableString;
        }

        /// <summary>
        /// Same construction as the terms label, using the privacy placeholder and
        /// ReadPrivacyCommand.
        /// </summary>
        private SpannableString CreateAgreePrivacyPolicyTextForApac(Typeface linkType)
        {
            string linkText = LanguageService.GetResourceString(StringKey.PrivacyAndTermsBodyPlaceholder2);
            string full = LanguageService
                .GetResourceString(StringKey.PrivacyAndTermsAgreePrivacyCheckbox)
                .Replace("{PrivacyAndTerms_Body_Placeholder2}", linkText);

            int startIndex = full.LastIndexOf(linkText, StringComparison.Ordinal);
            int length = linkText.Length;
            int endIndex = startIndex + length;

            SpannableString spannableString = new SpannableString(full);

            LinkSpan link = new LinkSpan(this, linkType, Resource.Color.tungsten_blue,
                (v) =>
                {
                    ViewModel?.ReadPrivacyCommand?.Execute();
                });
            spannableString.SetSpan(link, startIndex, endIndex, SpanTypes.ExclusiveExclusive);

            return spannableString;
        }


        /// <summary>
        /// Builds the legacy paragraph with two links: the legal text runs ReadLegalCommand and the
        /// privacy text runs ReadPrivacyCommand.
        /// </summary>
        private SpannableString CreateTermsAndConditionsTextForOthers(Typeface linkType)
        {
            string placeholder1 = LanguageService.GetResourceString(StringKey.PrivacyAndTermsBodyPlaceholder1);
            string placeholder2 = LanguageService.GetResourceString(StringKey.PrivacyAndTermsBodyPlaceholder2);
            string full = string.Empty;

            // New users get the standard body. Existing users get the continue-using text, two
            // newlines and the EU body. Both placeholders are filled in either case.
            if (ViewModel.IsNewUser)
            {
                full = LanguageService
                        .GetResourceString(StringKey.PrivacyAndTermsBody)
                        .Replace("{PrivacyAndTerms_Body_Placeholder1}", placeholder1)
                        .Replace("{PrivacyAndTerms_Body_Placeholder2}", placeholder2);
            }
            else
            {
                full = LanguageService.GetResourceString(StringKey.PrivacyAndTermsContinueUsingApp);
                full += System.Environment.NewLine;
                full += System.Environment.NewLine;
                full += LanguageService
                        .GetResourceString(StringKey.PrivacyAndTermsEUBody)
                        .Replace("{PrivacyAndTerms_Body_Placeholder1}", placeholder1)
                        .Replace("{PrivacyAndTerms_Body_Placeholder2}", placeholder2);
            }

            // Both positions are searched in the final string, after any lead-in, so the
            // existing-user prefix shifts them as it should. A link at index 10 of the EU body
            // ends up at 10 plus the lead-in's length plus both newlines.
            int startIndexOfLegalLink = full.LastIndexOf(placeholder1, StringComparison.Ordinal);
            int lengthLegalLinkText = placeholder1.Length;
            int endIndexLegalText = startIndexOfLegalLink + lengthLegalLinkText;

            int startIndexPrivacyLink = full.LastIndexOf(placeholder2, StringComparison.Ordinal);
            int lengthPrivacyLinkText = placeholder2.Length;
            int endIndexPrivacyText = startIndexPrivacyLink + lengthPrivacyLinkText;

            SpannableString spannableString = new SpannableString(full);

            LinkSpan privacyLink = new LinkSpan(this, linkType, Resource.Color.tungsten_blue,
                (v) =>
                {
                    ViewModel?.ReadPrivacyCommand?.Execute();
                });
            LinkSpan legalLink = new LinkSpan(this, linkType, Resource.Color.tungsten_blue,
                (v) =>
                {
                    ViewModel?.ReadLegalCommand?.Execute();
                });
            spannableString.SetSpan(privacyLink, startIndexPrivacyLink, endIndexPrivacyText, SpanTypes.ExclusiveExclusive);
            spannableString.SetSpan(legalLink, startIndexOfLegalLink, endIndexLegalText, SpanTypes.ExclusiveExclusive);

            return spannableString;
        }
    }
}
