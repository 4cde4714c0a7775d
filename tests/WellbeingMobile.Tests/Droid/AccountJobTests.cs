/*
 * Drives the Android app screen by screen through DroidApp and AndroidHost for the account flows,
 * and checks each result both on screen and by calling the cloud's HTTP API directly. The helpers
 * chain together: ToLanding passes the first-run region choice, SignInAs fills in the login
 * screen, and OpenAccount goes on to the account screen. NewAccount creates a fresh account over
 * HTTP, and Preferences reads back what the app saved. Request builds each call, Send and
 * UserToken send it, and Read fails the test on any unexpected status. Operate changes cloud-wide
 * settings, so the tests that use it undo the change in a finally block, because the cloud is
 * shared by the collection.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid;
using WellbeingMobile.Droid.Code.UI;
using WellbeingMobile.Droid.Code.UI.Account;
using WellbeingMobile.Droid.Code.UI.Home;
using WellbeingMobile.Droid.Code.UI.Settings;
using WellbeingMobile.Tests.Cloud;
using Xunit;
using static WellbeingMobile.Tests.Droid.DroidApp;

namespace WellbeingMobile.Tests.Droid
{
    /// <summary>
    /// The account jobs (sign-in mistakes, password reset, new account, profile, account settings,
    /// legal documents) through the app's screens on the phone stand-in, against the cloud stand-in.
    /// Jobs that change an account use one made for the test, so the seeded account stays as it is.
    /// </summary>
    [Collection(CloudCollection.Name)]
    public class AccountJobTests
    {
        /// <summary>
        /// The collection fixture that xUnit shares across every test in CloudCollection; this
        /// class only reads its Output request log, in the logout test.
        /// </summary>
        private readonly CloudStandIn _cloud;

        /// <summary>
        /// xUnit passes in the one fixture instance for the collection.
        /// </summary>
        public AccountJobTests(CloudStandIn cloud) => _cloud = cloud;

        [Fact]
        public void SignInRefusesAMalformedEmailAndAShortPassword()
        {
            // The using block stops the host when the test ends, even after a failed assertion, so
            // the next test can start its own app.
            using var app = new DroidApp();
            ToLanding(app);
            // btn_login is the landing screen's button; btnLogin, further down, is the login
            // screen's submit button.
            app.Tap("btn_login");

            // The address has no '@' and the password is five characters, so both warnings appear
            // as the text is typed, without any submit.
            app.Type("txtUsername", "user.example.com");
            app.Type("editTxtPassword", "short");

            Assert.Contains(DroidApp.Text(StringKey.LoginInvalidEmailWarning), Texts());
            Assert.Contains(DroidApp.Text(StringKey.ErrorPasswordReq), Texts());
            // With both fields invalid, the submit button stays disabled.
            Assert.False(AndroidHost.FindView("btnLogin").Enabled);
        }

        [Fact]
        public void AWrongPasswordIsReportedAsInvalidCredentials()
        {
            using var app = new DroidApp();

            // SignInAs only taps submit; the answer comes back asynchronously, so the next line
            // waits for the message rather than checking it at once.
            SignInAs(app, DroidApp.Email, "NotThePassword1");

            app.RunUntil(() => Texts().Contains(DroidApp.Text(StringKey.ErrorInvalidEmailOrPassword)), "the invalid e-mail or password message");
            // IsOn also requires the activity to be Resumed; the screen dump becomes the failure
            // message.
            Assert.True(DroidApp.IsOn<LoginActivity>(), DroidApp.Screen());
        }

        [Fact]
        public void StartingAgainAfterSigningInGoesStraightToTheHomeScreen()
        {
            // This first instance is disposed before the restart, so the host never runs twice.
            // Its stored sign-in stays, because only the DroidApp constructor empties the store.
            using (var first = new DroidApp())
            {
                SignInAs(first, DroidApp.Email, DroidApp.Password);
                first.RunUntil(() => DroidApp.Shown<HomeFragment>() != null, "the home screen");
            }

            // The phone starts the app again, its store kept: the stored sign-in is renewed, nothing asks for it.
            AndroidHost.Start(typeof(WellbeingApplication).Assembly, AppContext.BaseDirectory);
            // Started directly instead of through new DroidApp, whose constructor would delete the
            // stored sign-in this step depends on.
            try
            {
                // The wait and the failure message repeat DroidApp.RunUntil by hand, because there
                // is no DroidApp instance here.
                if (!AndroidHost.RunUntil(() => DroidApp.Shown<HomeFragment>() != null, TimeSpan.FromSeconds(20))) Assert.Fail(DroidApp.Screen());
                // Checks every activity the host holds, in whatever state, so even a login screen
                // opened and closed on the way fails the test.
                Assert.DoesNotContain(AndroidHost.Activities, a => a is LoginActivity);
            }
            finally { AndroidHost.Stop(); }
        }

        [Fact]
        public void ResettingThePasswordSendsTheLinkOnlyForARegisteredEmail()
        {
            using var app = new DroidApp();
            ToLanding(app);
            app.Tap("btn_login");
            app.Tap("btnResetPassword");
            app.RunUntil(DroidApp.IsOn<ResetPasswordActivity>, "the reset password screen");

            // This address is not one of the seeded accounts.
            app.Type("txtUsername", "nobody@example.com");
            app.Tap("btnResetPassword");
            app.RunUntil(() => Texts().Contains(DroidApp.Text(StringKey.ErrorEmailNotRegistered)), "the unregistered e-mail message");
            // Lets the main loop work off its queued work, for up to five seconds, before the
            // field is typed again.
            AndroidHost.RunUntilIdle(TimeSpan.FromSeconds(5));

            app.Type("txtUsername", DroidApp.Email);
            app.Tap("btnResetPassword");
            // The sent-link state: the e-mail field goes, the button leads back.
            app.RunUntil(() => AndroidHost.FindView("lblEmailHint").Visibility == ViewStates.Invisible, "the link-sent state");
            // The same button id now leads back to sign-in.
            app.Tap("btnResetPassword");
            app.RunUntil(DroidApp.IsOn<LoginActivity>, "the sign-in screen again");
        }

        [Fact]
        public void CreatingAnAccountStepByStepSignsTheNewUserIn()
        {
            using var app = new DroidApp();
            // A new random address, so repeated runs never register the same account twice.
            var email = NewEmail();
            ToLanding(app);
            app.Tap("btn_register");

            // Region: picked from the cloud's list.
            app.Tap("txtCountry");
            app.RunUntil(() => ListRows("rvRegions").Length > 0, "the country list");
            // Rows are matched by their localized country name; Single fails if no row, or more
            // than one row, matches.
            TapRow(ListRows("rvRegions").Single(r => Texts(r).Contains(Text("CountryName_US"))));
            // Waits for the activity to be resumed again and for the chosen name to show in the
            // field.
            app.RunUntil(() => DroidApp.IsOn<RegisterUserLocaleActivity>() && AndroidHost.FindView<TextView>("txtCountry").Text == Text("CountryName_US"), "the region step with the US");
            app.Tap("btnNext");

            // Terms: in the US both boxes must be ticked.
            app.RunUntil(DroidApp.IsOn<RegisterUserTermsActivity>, "the terms step");
            // For the US, Agree stays disabled until both boxes are ticked.
            Assert.False(AndroidHost.FindView("btnAgree").Enabled);
            app.Tap("cbAgreeTerms");
            app.Tap("cbAgreePrivacyPolicy");
            app.Tap("btnAgree");
            // The US gets an extra notice step after the terms.
            app.RunUntil(DroidApp.IsOn<RegisterUserTermsUsaActivity>, "the California notice");
            app.Tap("btnNext");

            // Name: at most 15 characters.
            app.RunUntil(DroidApp.IsOn<RegisterUserNameActivity>, "the name step");
            // This name is 21 characters, over the 15 allowed, so the instruction shows and Next
            // is disabled.
            app.Type("txtUsername", "Nina with a long name");
            Assert.Contains(DroidApp.Text(StringKey.AccountManagementEnterNameInstruction), Texts());
            Assert.False(AndroidHost.FindView("btnNext").Enabled);
            app.Type("txtUsername", "Nina");
            app.Tap("btnNext");

            // E-mail twice: both must match. First one that has an account already.
            app.RunUntil(DroidApp.IsOn<RegisterUserEmailActivity>, "the e-mail step");
            // Starts with the seeded address, which already has an account, to reach the welcome
            // back dialog later; the second field first differs by a trailing x.
            app.Type("txtEmail1", DroidApp.Email);
            app.Type("txtEmail2", DroidApp.Email + "x");
            Assert.Contains(DroidApp.Text(StringKey.LoginEmailDoNotMatchWarning), Texts());
            Assert.False(AndroidHost.FindView("btnNext").Enabled);
            app.Type("txtEmail2", DroidApp.Email);
            app.Tap("btnNext");

            // Password: at least 8 characters.
            app.RunUntil(DroidApp.IsOn<RegisterUserPasswordActivity>, "the password step");
            app.Type("password_input_box", "short");
            Assert.False(AndroidHost.FindView("btnNext").Enabled);
            app.Type("password_input_box", "Nina1234!");
            app.Tap("btnNext");

            // The e-mail has an account: "Welcome back" offers sign-in; cancelled, then back to the e-mail step.
            app.RunUntil(() => AndroidHost.TopWindow != null && Texts().Contains(DroidApp.Text(StringKey.AccountManagementWelcomeBackHeader)), "the welcome back question");
            // The Cancel text is found wherever it shows, and tapping it must succeed.
            Assert.True(AndroidHost.Tap(AndroidHost.FindText(DroidApp.Text(StringKey.CancelButton))));
            // btnPrevious on the password step leads back to the e-mail step.
            app.Tap("btnPrevious");
            app.RunUntil(DroidApp.IsOn<RegisterUserEmailActivity>, "the e-mail step again");
            // Now the fresh address, which has no account yet.
            app.Type("txtEmail1", email);
            app.Type("txtEmail2", email);
            app.Tap("btnNext");
            app.RunUntil(DroidApp.IsOn<RegisterUserPasswordActivity>, "the password step again");
            app.Type("password_input_box", "Nina1234!");
            app.Tap("btnNext");

            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null, "the home screen of the new account");
            // Preferences signs in over the API with the new password, which also proves the
            // account exists with that password.
            var prefs = Preferences(email, "Nina1234!");
            Assert.Equal("Nina", (string)prefs["GivenName"]);
            // Compared ignoring case, so a stored "us" passes as well as "US".
            Assert.Equal("US", (string)prefs["CountryCode"], StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void SigningInWithoutANameOrCountryAsksForThemFirst()
        {
            using var app = new DroidApp();
            // With both arguments null, NewAccount sends no preferences at all, leaving a bare
            // account.
            var email = NewAccount(null, null);
            SignInAs(app, email);

            // In this flow the name step is ready once its btnDone button is shown.
            app.RunUntil(() => DroidApp.IsOn<RegisterUserNameActivity>() && AndroidHost.FindView("btnDone")?.IsShown == true, "the name step");
            // With no name typed yet, Done is disabled.
            Assert.False(AndroidHost.FindView("btnDone").Enabled);
            app.Type("txtUsername", "Kim");
            app.Tap("btnDone");

            app.RunUntil(DroidApp.IsOn<RegisterUserLocaleActivity>, "the region step");
            app.Tap("txtCountry");
            app.RunUntil(() => ListRows("rvRegions").Length > 0, "the country list");
            TapRow(ListRows("rvRegions").Single(r => Texts(r).Contains(Text("CountryName_SE"))));
            app.RunUntil(() => DroidApp.IsOn<RegisterUserLocaleActivity>() && AndroidHost.FindView<TextView>("txtCountry").Text == Text("CountryName_SE"), "the region step with Sweden");
            app.Tap("btnNext");
            app.RunUntil(DroidApp.IsOn<RegisterUserTermsActivity>, "the terms");
            // Unlike the US case, Agree is tapped at once here, with no boxes ticked.
            app.Tap("btnAgree");

            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null, "the home screen");
            // Signs in over the API with the class's default Password, the one NewAccount used.
            var prefs = Preferences(email);
            Assert.Equal("Kim", (string)prefs["GivenName"]);
            Assert.Equal("SE", (string)prefs["CountryCode"], StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void TheAccountScreenShowsTheAccountAndSwitchesTheMarketingConsent()
        {
            using var app = new DroidApp();
            var email = NewAccount("Robin", "SE");
            OpenAccount(app, email);

            Assert.Contains(email, Texts());
            Assert.Contains("Robin", Texts());
            Assert.Contains(Text("CountryName_SE"), Texts());

            // The switch is found by the resource id switcher inside the consent row.
            var consent = AndroidHost.FindView("advertisingConsentView").FindViewById<Switch>(WellbeingMobile.Droid.Resource.Id.switcher);
            // NewAccount never sets the consent, so a new account starts without it.
            Assert.False(consent.Checked);
            Assert.True(AndroidHost.Tap(consent));
            // Each check of the condition signs in and reads the preferences again, until the
            // value flips. The nullable cast gives null, and not true, when the field is absent.
            app.RunUntil(() => (bool?)Preferences(email)["AcceptAdvertisingMail"] == true, "the consent in the cloud");
        }

        [Fact]
        public void ChangingTheNameSavesItAndShowsItOnTheAccountScreen()
        {
            using var app = new DroidApp();
            var email = NewAccount("Robin", "SE");
            OpenAccount(app, email);

            app.Tap("nameView");
            app.RunUntil(() => DroidApp.Shown<ChangeNameFragment>() != null, "the change name screen");
            // A 22-character name, over the limit, so Save stays disabled.
            app.Type("nameInputText", "Robin with a long name");
            Assert.False(AndroidHost.FindView("saveChangesButton").Enabled);
            app.Type("nameInputText", "Robyn");
            app.Tap("saveChangesButton");

            app.RunUntil(() => DroidApp.Shown<AccountFragment>() != null && Texts().Contains("Robyn"), "the new name on the account screen");
            // Read from the cloud, to show the change was saved and not only displayed.
            Assert.Equal("Robyn", (string)Preferences(email)["GivenName"]);
        }

        [Fact]
        public void ChangingThePasswordNeedsTheCurrentOne()
        {
            using var app = new DroidApp();
            var email = NewAccount("Robin", "SE");
            OpenAccount(app, email);

            app.Tap("changePasswordView");
            app.RunUntil(() => DroidApp.Shown<VerifyCurrentPasswordFragment>() != null, "the current password screen");
            // A wrong current password must stop the flow on this screen.
            app.Type("passwordInputText", "NotMyPassword1");
            app.Tap("verifyPasswordButton");
            app.RunUntil(() => Texts().Contains(DroidApp.Text(StringKey.ErrorWrongPassword)), "the wrong password message");

            // The class's Password, which NewAccount set, not the seeded account's
            // DroidApp.Password.
            app.Type("passwordInputText", Password);
            app.Tap("verifyPasswordButton");
            app.RunUntil(() => DroidApp.Shown<ChangePasswordFragment>() != null, "the new password screen");
            app.Type("newPasswordInputText", "Changed123!");
            // The confirmation differs only in its last character, which is enough to disable
            // Save.
            app.Type("newPasswordConfirmedInputText", "Changed123?");
            Assert.False(AndroidHost.FindView("saveChangesButton").Enabled);
            app.Type("newPasswordConfirmedInputText", "Changed123!");
            app.Tap("saveChangesButton");

            app.RunUntil(() => DroidApp.Shown<AccountFragment>() != null, "the account screen again");
            // With expectSignIn false, a failed sign-in returns null instead of failing inside
            // Preferences; the old password must no longer work.
            Assert.Null(Preferences(email, Password, expectSignIn: false));
            Assert.NotNull(Preferences(email, "Changed123!"));
        }

        [Fact]
        public void ChangingTheCountryWithinTheEuSavesItAndLeavingTheTermsUnagreedKeepsIt()
        {
            using var app = new DroidApp();
            var email = NewAccount("Robin", "SE");
            OpenAccount(app, email);

            // To the US: the terms come first; going back from them saves nothing.
            app.Tap("localeView");
            // Waits for the change-country activity and for its list to have rows.
            app.RunUntil(() => DroidApp.IsOn<ChangeLocaleActivity>() && ListRows("rvRegions").Length > 0, "the country list");
            TapRow(ListRows("rvRegions").Single(r => Texts(r).Contains(Text("CountryName_US"))));
            app.RunUntil(DroidApp.IsOn<RegisterUserTermsActivity>, "the terms");
            app.Tap("btnPrevious");
            // The account screen lives in BottomNavigationActivity.
            app.RunUntil(DroidApp.IsOn<BottomNavigationActivity>, "the account screen again");
            // Backing out of the terms left the country as it was.
            Assert.Equal("SE", (string)Preferences(email)["CountryCode"], StringComparer.OrdinalIgnoreCase);

            // To Germany: saved at once.
            app.Tap("localeView");
            app.RunUntil(() => DroidApp.IsOn<ChangeLocaleActivity>() && ListRows("rvRegions").Length > 0, "the country list");
            TapRow(ListRows("rvRegions").Single(r => Texts(r).Contains(Text("CountryName_DE"))));
            // For Germany no terms step follows: the list leads straight back to the account
            // screen, showing the new name.
            app.RunUntil(() => DroidApp.Shown<AccountFragment>() != null && Texts().Contains(Text("CountryName_DE")), "Germany on the account screen");
            Assert.Equal("DE", (string)Preferences(email)["CountryCode"], StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void LoggingOutReturnsToTheLandingScreen()
        {
            using var app = new DroidApp();
            var email = NewAccount("Robin", "SE");
            OpenAccount(app, email);
            // The phone's push token (Firebase's, on the first start) was registered at sign-in.
            var token = DroidApp.Resolve<IAppDataService>().DeviceToken;
            app.RunUntil(() => token != null && _cloud.Output.Contains($"PUT /api/v1/apps/android/{token}/"), "the push token registered");

            app.Tap("logoutView");

            app.RunUntil(() => DroidApp.IsOn<LandingActivity>() && AndroidHost.FindView("btn_login")?.IsShown == true, "the landing screen");
            // Exactly one activity is still live, so the screens behind the landing screen were
            // finished and not left underneath it.
            Assert.Single(AndroidHost.Activities.Where(a => !a.IsFinishing && a.State != ActivityState.Destroyed));
            // The log line carries the response status, so this also requires the delete to have
            // succeeded with 200.
            app.RunUntil(() => _cloud.Output.Contains($"DELETE /api/v1/apps/{token} -> 200"), "the push token unregistered");
        }

        [Fact]
        public void DeletingTheAccountAsksFirstThenRemovesIt()
        {
            using var app = new DroidApp();
            var email = NewAccount("Robin", "SE");
            OpenAccount(app, email);

            app.Tap("deleteAccountView");
            // Waits for the confirmation's Cancel text to appear.
            app.RunUntil(() => AndroidHost.FindText(DroidApp.Text(StringKey.CancelButton)) != null, "the confirmation");
            Assert.True(AndroidHost.Tap(AndroidHost.FindText(DroidApp.Text(StringKey.CancelButton))));
            // A null TopWindow means the dialog has closed.
            app.RunUntil(() => AndroidHost.TopWindow == null, "the confirmation to close");
            // After cancelling, the account still signs in and has preferences.
            Assert.NotNull(Preferences(email));

            app.Tap("deleteAccountView");
            // Waits for the delete button's text and an open window together.
            app.RunUntil(() => AndroidHost.FindText(DroidApp.Text(StringKey.DeleteAccountButton)) != null && AndroidHost.TopWindow != null, "the confirmation");
            Assert.True(AndroidHost.Tap(AndroidHost.FindText(DroidApp.Text(StringKey.DeleteAccountButton))));

            app.RunUntil(() => DroidApp.IsOn<LandingActivity>() && AndroidHost.FindView("btn_login")?.IsShown == true, "the landing screen");
            // Once deleted, sign-in fails, so Preferences returns null.
            Assert.Null(Preferences(email, Password, expectSignIn: false));
        }

        [Fact]
        public void TheLegalDocumentsOpenForTheUsersCountry()
        {
            using var app = new DroidApp();
            var email = NewAccount("Robin", "SE");
            SignInAs(app, email);
            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null, "the home screen");
            app.Tap("navigation_profile");
            app.Tap("profile_settings");
            app.RunUntil(() => DroidApp.Shown<SettingsFragment>() != null, "the settings screen");

            app.Tap("legalView");
            // Opened lists the URIs of external intents; the terms URL contains the account's
            // country code.
            app.RunUntil(() => Opened().Any(u => u.Contains("/docs/terms/SE/")), "the terms to open");
            app.Tap("dataPrivacyView");
            // The privacy policy sits under the data privacy entry, so both taps are needed.
            app.Tap("privacyPolicyView");
            app.RunUntil(() => Opened().Any(u => u.Contains("/docs/privacy/SE/")), "the privacy policy to open");
        }

        [Fact]
        public void WithoutNetworkTheOfflineScreenBlocksTheAppUntilItReturns()
        {
            using var app = new DroidApp();
            ToLanding(app);
            try
            {
                // The finally block restores network access, so the later tests in the collection
                // run online.
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
                app.RunUntil(() => DroidApp.IsOn<OfflineActivity>() && Texts().Contains(DroidApp.Text(StringKey.ErrorLostInternetConnection)), "the offline screen");
                // Back does not leave the offline screen.
                AndroidHost.Back();
                Assert.True(DroidApp.IsOn<OfflineActivity>(), DroidApp.Screen());
            }
            finally
            {
                Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
            }
            // Once the network returns, the app goes back to the landing screen by itself.
            app.RunUntil(DroidApp.IsOn<LandingActivity>, "the landing screen again");
        }

        [Fact]
        public void AServiceDownForMaintenanceShowsTheServiceUnavailableScreen()
        {
            try
            {
                // Set before the app starts, so the app meets the maintenance flag at startup; the
                // finally block clears it for the other tests.
                Operate(new JObject { ["Maintenance"] = true });
                using var app = new DroidApp();
                app.RunUntil(() => DroidApp.IsOn<ServiceUnavailableActivity>() && Texts().Contains(DroidApp.Text(StringKey.ErrorSomethingWentWrongBody)), "the service unavailable screen");
            }
            finally
            {
                Operate(new JObject { ["Maintenance"] = false });
            }
        }

        [Fact]
        public void AnAppOlderThanTheCloudServesMustBeUpdated()
        {
            try
            {
                // A minimum version of 99.0, above the app's own, forces the update screen at
                // startup.
                Operate(new JObject { ["MinimumAppVersion"] = "99.0" });
                using var app = new DroidApp();
                app.RunUntil(() => DroidApp.IsOn<ForceUpdateActivity>(), "the update screen");
                // Back must not get past the update screen.
                AndroidHost.Back();
                Assert.True(DroidApp.IsOn<ForceUpdateActivity>(), DroidApp.Screen());
                app.Tap("btn_update");
                // The update button opens the store link from the boot settings that the app
                // loaded.
                Assert.Contains(DroidApp.Resolve<IAppDataService>().BootSettings.Links.WellbeingAppStoreLink, Opened());
            }
            finally
            {
                // Null clears the minimum again for the later tests.
                Operate(new JObject { ["MinimumAppVersion"] = null });
            }
        }

        // ---------------------------------------------------------------- helpers

        /// <summary>The cloud stand-in's operator settings (PATCH /standin).</summary>
        private static void Operate(JObject settings) => Send(new HttpMethod("PATCH"), "standin", null, settings);

        /// <summary>
        /// The password of every account NewAccount makes, and SignInAs's default; it is not the
        /// seeded account's password.
        /// </summary>
        private const string Password = "Account1!";

        /// <summary>
        /// An intent without Data gives an empty string, so Contains checks on the result never
        /// meet a null.
        /// </summary>
        private static string[] Opened() => AndroidHost.ExternalIntents.Select(i => i.Data?.ToString() ?? "").ToArray();

        /// <summary>The first run (DroidApp starts from an empty store): the region choice, then the landing screen.</summary>
        private static void ToLanding(DroidApp app)
        {
            // Each DroidApp starts from an empty store, so the region choice always comes first
            // here.
            app.RunUntil(DroidApp.IsOn<IsUserInChinaActivity>, "the region choice");
            app.Tap("view_box_rest");
            app.Tap("btn_confirm");
            app.RunUntil(() => DroidApp.IsOn<LandingActivity>() && AndroidHost.FindView("btn_login")?.IsShown == true, "the landing screen");
        }

        /// <summary>
        /// Does not wait for the result of the sign-in; callers wait for the screen they expect.
        /// </summary>
        private static void SignInAs(DroidApp app, string email, string password = Password)
        {
            ToLanding(app);
            app.Tap("btn_login");
            app.Type("txtUsername", email);
            app.Type("editTxtPassword", password);
            app.Tap("btnLogin");
        }

        private static void OpenAccount(DroidApp app, string email)
        {
            SignInAs(app, email);
            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null, "the home screen");
            app.Tap("navigation_profile");
            app.Tap("profile_account");
            // Waiting for the e-mail text makes sure the account screen has loaded this account's
            // data.
            app.RunUntil(() => DroidApp.Shown<AccountFragment>() != null && Texts().Contains(email), "the account screen");
        }

        /// <summary>
        /// Takes a StringKey name as a string, e.g. "CountryName_SE", and returns the app's
        /// localized text for it.
        /// </summary>
        private static string Text(string key) => DroidApp.Text(StringKey.Parse(key));

        private static string NewEmail() => "account-" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.com";

        /// <summary>An account made in the cloud stand-in as the app makes one, with that name and country where given.</summary>
        private static string NewAccount(string name, string country)
        {
            var email = NewEmail();
            // Creating a user needs a client token, not a user token.
            Send(HttpMethod.Post, "api/Users", ClientToken(), new JObject { ["Email"] = email, ["Password"] = Password });
            var prefs = new JObject();
            if (name != null) prefs["GivenName"] = name;
            if (country != null) prefs["CountryCode"] = country;
            // PATCH is sent only when there is something to set, and it is signed in as the new
            // user.
            if (prefs.Count > 0) Send(new HttpMethod("PATCH"), "api/v2/Preferences", UserToken(email, Password), prefs);
            return email;
        }

        /// <summary>The account's preferences in the cloud stand-in; null where that e-mail and password do not sign in.</summary>
        private static JObject Preferences(string email, string password = Password, bool expectSignIn = true)
        {
            // Signs in first; a null token means this e-mail and password were refused.
            var token = UserToken(email, password);
            // Fails only when a sign-in was expected; otherwise the null is returned to the
            // caller.
            Assert.True(!expectSignIn || token != null, $"{email} does not sign in.");
            return token == null ? null : JObject.Parse(Send(HttpMethod.Get, "api/v2/Preferences", token, null));
        }

        /// <summary>
        /// Asks for a new client token on each call; nothing is cached, so every UserToken and
        /// NewAccount call makes an extra request.
        /// </summary>
        private static string ClientToken() =>
            (string)JObject.Parse(Send(HttpMethod.Post, "api/Clients/wellbeing-local-client", null, new JObject { ["ClientSecret"] = "wellbeing-local-secret" }))["AccessToken"];

        private static string UserToken(string email, string password)
        {
            using var http = new HttpClient();
            using var request = Request(HttpMethod.Post, "api/Users/Login", ClientToken(), new JObject { ["Username"] = email, ["Password"] = password });
            using var response = http.Send(request);
            // Only 401 becomes null; any other failure status fails the test inside Read.
            return response.StatusCode == HttpStatusCode.Unauthorized ? null : (string)JObject.Parse(Read(response))["AccessToken"];
        }

        /// <summary>
        /// Returns the body only after Read has checked for a success status.
        /// </summary>
        private static string Send(HttpMethod method, string path, string token, JObject body)
        {
            using var http = new HttpClient();
            using var request = Request(method, path, token, body);
            using var response = http.Send(request);
            return Read(response);
        }

        private static HttpRequestMessage Request(HttpMethod method, string path, string token, JObject body)
        {
            // BaseUrl and path are simply joined, so paths are given without a leading slash.
            var request = new HttpRequestMessage(method, CloudStandIn.BaseUrl + path);
            // A Bearer header is sent only when there is a token, as for the client-token and
            // operator calls.
            if (token != null) request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            // The body is sent as UTF-8 JSON text.
            if (body != null) request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            return request;
        }

        private static string Read(HttpResponseMessage response)
        {
            // Blocks until the body is read, since the tests run synchronously on the host's
            // main-loop thread.
            var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // On failure the message gives the method, URI, status code and body, for example a
            // 404 with the cloud's text.
            Assert.True(response.IsSuccessStatusCode, $"{response.RequestMessage.Method} {response.RequestMessage.RequestUri}: {(int)response.StatusCode} {text}");
            return text;
        }
    }
}
