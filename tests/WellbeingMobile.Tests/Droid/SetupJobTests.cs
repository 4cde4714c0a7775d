using System;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Google.Android.Material.TextField;
using Newtonsoft.Json.Linq;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.ViewModels.ProductSetup.States;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Droid;
using WellbeingMobile.Droid.Code.UI;
using WellbeingMobile.Droid.Code.UI.Home;
using WellbeingMobile.Droid.Code.UI.ProductSetup;
using WellbeingMobile.Droid.Code.UI.ProductSetup.RobotInformationalSteps.States;
using WellbeingMobile.Droid.Code.UI.ProductSetup.States;
using WellbeingMobile.Droid.Code.UI.ProductSetup.States.HimalayaInformationalSteps;
using WellbeingMobile.Tests.Cloud;
using Xunit;
using static WellbeingMobile.Tests.Droid.DroidApp;

namespace WellbeingMobile.Tests.Droid
{
    /// <summary>
    /// Product set-up through the app's screens on the phone stand-in, against the cloud stand-in
    /// and its appliance side (TLS on port 3002 of the run's own loopback address). The app's own waits (connecting, leaving the
    /// appliance's network, waiting for the internet) make each set-up take some seconds.
    /// </summary>
    [Collection(CloudCollection.Name)]
    public class SetupJobTests
    {
        // Set-up appliances of the cloud stand-in: known to the cloud, not in the account.
        private const string PureA7Pnc = "950011524034000312345700";
        private const string PureA9Pnc = "950011384934000295087100";
        private const string RobotPnc = "900277479938001234567999";

        [Fact]
        public void PurifierSetUpWithTheProductIdTypedInAddsItToTheHomeList()
        {
            using var app = new DroidApp();
            try
            {
                CloudApi.Offline(PureA7Pnc);
                StartSetUp(app, "buttonContainerAspen");
                Next<ShowPreSetupGoodToKnowFragment>(app, "btnNext");
                Next<ShowPreSetupInfoFragment>(app, "btnNext");
                Next<ScanBarcodeFragment>(app, "btn_product_id");

                // The mistake: an id that does not start with 1-9 is not taken.
                app.RunUntil(() => DroidApp.Shown<GetProductIdFragment>() != null, "the product id screen");
                app.Type("txtProductID", "0" + PureA7Pnc.Substring(1));
                Assert.False(AndroidHost.FindView("btnNext").Enabled, DroidApp.Screen());
                Assert.Equal(Text(StringKey.ProductIDNumberHint), AndroidHost.FindView<TextInputLayout>("applianceIdLayout").HelperText);
                // One that the cloud does not know is refused, and the right one is taken after it.
                app.Type("txtProductID", "950011524034000399999900");
                app.Tap("btnNext");
                app.RunUntil(() => AndroidHost.FindView<TextInputLayout>("applianceIdLayout")?.Error == Text(StringKey.ProductSetupScanBarcodeProductIDNotValid), "the id refused");
                app.Type("txtProductID", PureA7Pnc);
                app.Tap("btnNext");

                Next<AskUserToClosePanelFragment>(app, "btn_next");
                Next<ConfirmPairingModeFragment>(app, "btnNext");
                // An appliance that does not answer: the connection fails, and pairing again connects once it is back.
                Next<InformUserConnectingToApplianceFragment>(app, "btnNext");
                Next<ConnectionToApplianceFailedFragment>(app, "btnRetry");
                CloudApi.Offline();
                Next<AskUserToPairApplianceFragment>(app, "btnTryAgain");
                JoinHomeWifi(app);
                Name(app, "Study air");
                Next<HimalayaInformationalStepsFragment>(app, "btnExit");

                HomeListShows(app, "Study air");
                Assert.Equal("Study air", (string)AccountAppliance(PureA7Pnc)?["ApplianceName"]);
            }
            finally
            {
                CloudApi.Offline();
                RemoveFromAccount(PureA7Pnc);
            }
        }

        [Fact]
        public void RobotSetUpWithTheScannedIdAddsItToTheHomeList()
        {
            using var app = new DroidApp();
            try
            {
                StartSetUp(app, "buttonContainerRobot");
                Next<ShowPreSetupGoodToKnowFragment>(app, "btnNext");
                Next<ShowPreSetupInfoFragment>(app, "btnNext");
                app.RunUntil(() => DroidApp.Shown<CustomScannerFragment>() != null, "the barcode scanner");
                ZXing.Mobile.StandInCamera.Present(RobotPnc);

                Next<InformUserConnectingToApplianceFragment>(app, "btnNext");
                JoinHomeWifi(app);
                // A name longer than 15 characters is not taken.
                app.RunUntil(() => DroidApp.Shown<AskUserForApplianceNameFragment>() != null, "the name screen");
                app.Type("appliance_setup_appliance_name_edittext", "Dusty the cleaner");
                Assert.False(AndroidHost.FindView("btn_next").Enabled, DroidApp.Screen());
                Name(app, "Dusty");
                Next<RobotDoneFragment>(app, "btnDone");
                Next<RobotInformationalStepsFragment>(app, "btnExit");

                HomeListShows(app, "Dusty");
                Assert.Equal("Dusty", (string)AccountAppliance(RobotPnc)?["ApplianceName"]);
            }
            finally { RemoveFromAccount(RobotPnc); }
        }

        [Fact]
        public void StartingOverAfterAnOnboardingTimeoutOpensTheSetUpAtItsFirstStep()
        {
            using var app = new DroidApp();
            try
            {
                // A Pure A9 set up on another phone while offline: it never came online, and this phone
                // does not know when it was set up, so the app's wait for it is over.
                CloudApi.Offline(PureA9Pnc);
                CloudApi.Cloud(HttpMethod.Post, "api/Domains/Appliance", new JObject { ["pncId"] = PureA9Pnc, ["ApplianceName"] = "Hall air" });
                app.SignIn();
                View Tile() => ListRows("rclHomeAppliances").FirstOrDefault(r => Texts(r).Contains("Hall air"));
                app.RunUntil(() => Tile()?.FindViewById<TextView>(Resource.Id.btnErrorCta) is TextView start && start.IsShown && start.Text == Text(StringKey.StartOverButton), "the tile's start over");
                Assert.True(AndroidHost.Tap(Tile().FindViewById(Resource.Id.btnErrorCta)));

                // The product choice is passed over.
                app.RunUntil(() => DroidApp.IsOn<ProductSetupActivity>() && DroidApp.Shown<ShowPreSetupGoodToKnowFragment>() != null, "the set-up's first step");
                Assert.Contains(AndroidHost.Activities, a => a is StartProductSetupActivity);
                Assert.Null(AndroidHost.FindView("buttonContainerHimalaya"));

                // Back from the first step returns to the main screen.
                app.Tap("btnPrev");
                app.RunUntil(() => DroidApp.IsOn<BottomNavigationActivity>() && DroidApp.Shown<HomeFragment>() != null, "the home screen again");
            }
            finally
            {
                CloudApi.Offline();
                RemoveFromAccount(PureA9Pnc);
            }
        }

        // E4: a failed cloud password step has its error screen. The appliance stand-in always takes the password,
        // so the screen is opened as the step's failure opens it (StateMachineViewModel: NavigateToSubView).
        [Fact]
        public void AFailedCloudPasswordStepShowsItsErrorScreen()
        {
            using var app = new DroidApp();
            StartSetUp(app, "buttonContainerAspen");
            app.RunUntil(() => DroidApp.Shown<ShowPreSetupGoodToKnowFragment>() != null, "the set-up's first step");

            DroidApp.Resolve<IWellbeingNavigation>().NavigateToSubView(typeof(IGenerateAndSendCloudPasswordToApplianceErrorState), null, null, true);
            app.RunUntil(() => DroidApp.Shown<GenerateAndSendCloudPasswordToApplianceErrorFragment>() != null && AndroidHost.FindView<TextView>("lblHeader")?.Text == Text(StringKey.ErrorSomethingWentWrongTitle), "the error screen");
            Assert.True(AndroidHost.FindView("btnNext").IsShown && AndroidHost.FindView("btnContactUs").IsShown, DroidApp.Screen());

            // Contact Us opens support and stays on this screen, so its buttons take taps again.
            app.Tap("btnContactUs");
            app.RunUntil(() => AndroidHost.FindView("btnNext")?.Enabled == true && AndroidHost.FindView("btnContactUs")?.Enabled == true, "the error screen's buttons enabled again");
        }

        // ---- helpers ----

        // Signs in and opens the product choice from the home list's add tile, then picks the product.
        private static void StartSetUp(DroidApp app, string product)
        {
            app.SignIn();
            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null && AndroidHost.FindView("lblAddAppliance")?.IsShown == true, "the add tile on the home screen");
            app.Tap("lblAddAppliance");
            app.RunUntil(DroidApp.IsOn<StartProductSetupActivity>, "the product choice");
            app.Tap(product);
        }

        // Taps the button once the set-up step's screen is shown.
        private static void Next<TFragment>(DroidApp app, string button) where TFragment : Fragment
        {
            app.RunUntil(() => DroidApp.Shown<TFragment>() != null && AndroidHost.FindView(button)?.IsShown == true, typeof(TFragment).Name);
            app.Tap(button);
        }

        // From the connect step: the appliance's hotspot, then its home Wi-Fi from the appliance's list.
        private static void JoinHomeWifi(DroidApp app)
        {
            Next<ConnectionToApplianceSuccessfulFragment>(app, "btnNext");
            app.RunUntil(() => DroidApp.Shown<AskUserToSelectWiFiFromListFragment>() != null && AndroidHost.FindView<TextView>("appliance_wifi")?.Text == "HomeWifi", "the appliance's network list");
            app.Tap("appliance_wifi");
            app.RunUntil(() => DroidApp.Shown<AskUserForWiFiPasswordFragment>() != null, "the Wi-Fi password screen");
            Assert.False(AndroidHost.FindView("btnNext").Enabled, DroidApp.Screen());
            app.Type("password", "home-wifi-key");
            app.Tap("btnNext");
        }

        private static void Name(DroidApp app, string name)
        {
            app.RunUntil(() => DroidApp.Shown<AskUserForApplianceNameFragment>() != null, "the name screen");
            app.Type("appliance_setup_appliance_name_edittext", name);
            app.Tap("btn_next");
        }

        // Back on the main screen, the home list shows the new appliance (no other tab opened first).
        private static void HomeListShows(DroidApp app, string name)
        {
            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null && AndroidHost.FindView("rclHomeAppliances").AllViews().OfType<TextView>().Any(t => t.IsShown && t.Text == name), name + " on the home screen");
        }

        // The account's appliance as the cloud stand-in lists it (GET api/Domains/Appliances), or null.
        private static JObject AccountAppliance(string pnc) =>
            CloudApi.Cloud(HttpMethod.Get, "api/Domains/Appliances").OfType<JObject>().FirstOrDefault(a => (string)a["PncId"] == pnc);

        // Leaves the account as it was for the other tests.
        private static void RemoveFromAccount(string pnc)
        {
            if (AccountAppliance(pnc) != null) CloudApi.Cloud(HttpMethod.Delete, "api/Domains/Appliances/" + pnc);
        }
    }
}
