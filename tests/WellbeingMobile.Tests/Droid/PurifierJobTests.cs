/*
 * Drives the app's Android screens through AndroidHost and checks each action twice: in the cloud
 * API's reported twin properties, and in the app's own view models and views. Each test builds a
 * DroidApp, signs in, and then alternates taps with RunUntil waits that poll a condition until it
 * holds; the app is disposed when its using scope ends. OpenMenu builds on OpenPurifier, which
 * builds on OpenTile, and tiles and rows are found by scanning the visible children of shown
 * RecyclerViews. Tests that change cloud data put the seeded values back, often in finally blocks,
 * because later tests in the collection rely on them.
 */
using System;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Microcharts;
using Newtonsoft.Json.Linq;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid;
using WellbeingMobile.Droid.Code.UI;
using WellbeingMobile.Droid.Code.UI.ApplianceControl;
using WellbeingMobile.Droid.Code.UI.FloorPlanner;
using WellbeingMobile.Droid.Code.UI.Home;
using WellbeingMobile.Droid.Code.UI.MyAppliances;
using WellbeingMobile.Tests.Cloud;
using Xunit;
using static WellbeingMobile.Tests.Droid.DroidApp;

namespace WellbeingMobile.Tests.Droid
{
    // Inside the namespace, so that Cloud(...) is the method, not the WellbeingMobile.Tests.Cloud namespace.
    using static CloudApi;

    /// <summary>
    /// The purifier jobs (home tiles, purifier control, the appliances' menus) through the app's own
    /// screens on the phone stand-in, against the cloud stand-in. Each test leaves the seeded state as it found it.
    /// </summary>
    [Collection(CloudCollection.Name)]
    public class PurifierJobTests
    {
        /// <summary>
        /// Static so the static helpers can read the fixture's request log; xUnit builds a new
        /// instance per test, and every constructor stores the same collection fixture here.
        /// </summary>
        private static CloudStandIn _cloud;
        public PurifierJobTests(CloudStandIn cloud) => _cloud = cloud;

        // B2, C1: the tile opens the purifier's screen with its air values.
        [Fact]
        public void TappingATileOpensThePurifierWithItsAirValues()
        {
            using var app = OpenPurifier("Living room air");

            // Read once; the expected label texts below are built from these reported values, for
            // example PM2_5 cast to int and then turned into a string.
            var reported = Reported(PureA9);
            // Both values are polled together because the charts repeater may fill after the
            // indoor label does.
            app.RunUntil(() => AndroidHost.FindView<TextView>("lbl_value_indoor")?.Text == ((int)reported["PM2_5"]).ToString()
                && Texts(AndroidHost.FindView("repeater_charts")).Contains(((int)reported["PM1"]).ToString()), "the indoor PM2.5 and PM1 values");
            // The leading space anchors the value as a whole word, so a fan speed of 3 does not
            // match a label that ends in 13.
            Assert.EndsWith(" " + reported["Fanspeed"], AndroidHost.FindView<TextView>("lbl_appliance_state").Text);
            Assert.EndsWith(" " + reported["FilterLife"], AndroidHost.FindView<TextView>("lbl_appliance_filter").Text);
        }

        // C2, B3: off from the purifier's power button, on again from its home tile.
        [Fact]
        public void ThePowerButtonTurnsThePurifierOffAndItsTileTurnsItOnAgain()
        {
            using var app = OpenPurifier("Living room air");

            // The same button toggles power, and the seeded purifier is running, so this first tap
            // switches it off.
            app.Tap("btn_purifier_turn_on");
            // Waits for both the cloud and the view model, so the Back press does not race the
            // command.
            Seen(app, () => (string)Reported(PureA9)["Workmode"] == "PowerOff" && Purifier<IPureA9ViewModel>().WorkMode == PurifierWorkMode.PowerOff, "the purifier to be off");

            AndroidHost.Back();
            // The off layout appears only once the home screen has taken in the new off state.
            app.RunUntil(() => Tile("Living room air")?.FindViewById(Resource.Id.layoutOffState)?.IsShown == true, "the tile's off layout");
            // Tap reports whether the tap reached the view; the screen dump becomes the failure
            // message.
            Assert.True(AndroidHost.Tap(Tile("Living room air").FindViewById(Resource.Id.btnStartRemote)), DroidApp.Screen());
            // A start from the tile brings the purifier back in "Auto", the smart mode.
            app.RunUntil(() => (string)Reported(PureA9)["Workmode"] == "Auto", "the purifier to run in smart mode");
        }

        // C3: manual mode, fan speed, air-quality light; the panel does not open while off.
        [Fact]
        public void TheModePanelSetsManualModeFanSpeedAndLightButStaysShutWhileOff()
        {
            using var app = OpenPurifier("Living room air");
            // Captured once; the lambdas below read its current properties on each poll. Single
            // throws unless exactly one appliance of this type exists.
            var purifier = Purifier<IPureA9ViewModel>();

            app.Tap("card_mode");
            app.RunUntil(() => DroidApp.Shown<PurifierModeBottomSheet>() != null, "the mode panel");
            app.Tap("rdoManual");
            Seen(app, () => (string)Reported(PureA9)["Workmode"] == "Manual" && purifier.WorkMode == PurifierWorkMode.Manual, "manual mode");
            // Slides the fan-speed bar to 6.
            AndroidHost.Slide(AndroidHost.FindView<SeekBar>("seekBarFanSpeed"), 6);
            Seen(app, () => (int)Reported(PureA9)["Fanspeed"] == 6 && purifier.FanSpeed == 6, "fan speed 6");
            AndroidHost.Tap(AndroidHost.FindView("toggleAirQuality"));
            // The seeded light is on, so the first toggle switches it off and the second puts it
            // back.
            Seen(app, () => !(bool)Reported(PureA9)["UILight"] && !purifier.ShowAirQualityLight, "the air-quality light off");
            AndroidHost.Tap(AndroidHost.FindView("toggleAirQuality"));
            Seen(app, () => (bool)Reported(PureA9)["UILight"] && purifier.ShowAirQualityLight, "the air-quality light on");
            // Smart mode is restored before the power-off part, leaving the seeded mode.
            app.Tap("rdoSmart");
            Seen(app, () => (string)Reported(PureA9)["Workmode"] == "Auto" && purifier.WorkMode == PurifierWorkMode.Auto, "smart mode again");
            AndroidHost.Back();
            app.RunUntil(() => DroidApp.Shown<PurifierModeBottomSheet>() == null, "the panel to close");

            // Mistake: while the purifier is off the mode panel does not open.
            app.Tap("btn_purifier_turn_on");
            // Only the view model is polled here; the disabled card below is what this part
            // checks.
            Seen(app, () => purifier.WorkMode == PurifierWorkMode.PowerOff, "the purifier to be off");
            // Waits for the disabled card first, so the failed tap below shows the rule and not a
            // slow screen.
            app.RunUntil(() => !AndroidHost.FindView("card_mode").Enabled, "the mode card disabled");
            Assert.False(AndroidHost.Tap(AndroidHost.FindView("card_mode")));
            // Resolved again to check the current instance's flag.
            Assert.False(Purifier<IPureA9ViewModel>().IsModeRemoteControlEnabled);
            Assert.Null(DroidApp.Shown<PurifierModeBottomSheet>());
            // The second power tap turns the purifier on again in Auto.
            app.Tap("btn_purifier_turn_on");
            app.RunUntil(() => (string)Reported(PureA9)["Workmode"] == "Auto", "the purifier on again");
            // Back to the seeded speed, while the app still runs (its socket hears the change).
            SendCommand(PureA9, new JObject { ["Fanspeed"] = 3 });
            // Fan speed and mode go as two separate commands; the next wait passes only after the
            // app has received both.
            SendCommand(PureA9, new JObject { ["WorkMode"] = "Auto" });
            Seen(app, () => purifier.FanSpeed == 3 && purifier.WorkMode == PurifierWorkMode.Auto, "the seeded speed again");
            // Gives the app time to handle the pushed changes before disposal stops it.
            AndroidHost.RunFor(TimeSpan.FromSeconds(1));
        }

        // C4: the options panel's child lock and ioniser (Pure A7).
        [Fact]
        public void TheOptionsPanelTogglesTheChildLockAndTheIonizer()
        {
            // This purifier has a different view-model type from the living-room one.
            using var app = OpenPurifier("Bedroom air");
            var purifier = Purifier<IPureA7ViewModel>();

            app.Tap("card_settings");
            app.RunUntil(() => DroidApp.Shown<PurifierSettingsBottomSheet>() != null, "the options panel");
            // The "ionizer always on" text stays hidden at the start of this test.
            Assert.False(AndroidHost.FindView("txtIonizerAlwaysOn").IsShown, DroidApp.Screen());
            // The first pass turns both settings on and the second turns them off, so the loop
            // expects both off when seeded and leaves them off.
            foreach (var on in new[] { true, false })
            {
                // Each toggle is waited for before the next, so the two commands never overlap.
                AndroidHost.Tap(AndroidHost.FindView("toggleChildLock"));
                Seen(app, () => (bool)Reported(PureA7)["SafetyLock"] == on && purifier.SafetyLock == on, "the child lock " + on);
                AndroidHost.Tap(AndroidHost.FindView("toggleIonizer"));
                Seen(app, () => (bool)Reported(PureA7)["Ionizer"] == on && purifier.Ionizer == on, "the ionizer " + on);
            }
        }

        // C5: the air overview opens the history charts (24 hours, then 30 days) and the outdoor station's panel.
        [Fact]
        public void TheAirOverviewOpensTheNerdViewWithItsCharts()
        {
            using var app = OpenPurifier("Living room air");

            app.Tap("layout_overview");
            app.RunUntil(() => DroidApp.Shown<PurifierNerdFragment>() != null, "the nerd view");
            // ChartEntries gives -1 while no chart is shown, so the wait cannot pass before the
            // chart has loaded its 24 values.
            Seen(app, () => ChartEntries() == 24, "24 hourly values");
            // The property pattern needs a text that is neither null nor empty.
            app.RunUntil(() => AndroidHost.FindView<TextView>("lblOutdoorAirQualityHeader")?.Text is { Length: > 0 }, "the outdoor station's panel");
            // Looks up the days switch by its localised text, so the match follows the app's
            // current language.
            var days = AndroidHost.FindText(DroidApp.Resolve<ILanguageService>().GetResourceString(StringKey.AirDimensionDays));
            Assert.True(AndroidHost.Tap(days), DroidApp.Screen());
            app.RunUntil(() => ChartEntries() == 30, "30 daily values");
        }

        // C6: the "PM2.5 too high" screen (nothing in the app opens it; opened as a navigation to it would).
        [Fact]
        public void ThePmTooHighScreenNamesThePurifierAndCloses()
        {
            // A bare sign-in, because no purifier screen is needed before navigating.
            using var app = new DroidApp();
            app.SignIn();
            app.RunUntil(() => Tile("Living room air") != null, "the home screen");

            // Navigates through the app's own navigation service with a payload naming the
            // purifier and its model.
            DroidApp.Resolve<IWellbeingNavigation>().NavigateTo<IPurifierPMTooHighViewModel>(new PurifierPMTooHighPayload { ApplianceName = "Living room air", Model = ApplianceModel.PureA9 });
            app.RunUntil(() => DroidApp.IsOn<PurifierPMTooHighActivity>() && AndroidHost.FindView<TextView>("tv_appliance_name")?.Text == "Living room air", "the PM too high screen");
            // The model image must have a drawable set.
            Assert.NotNull(AndroidHost.FindView<ImageView>("img_applicance_model").Drawable);
            // The try button leads back to the bottom-navigation home screen.
            app.Tap("btn_try");
            app.RunUntil(DroidApp.IsOn<BottomNavigationActivity>, "the home screen again");
        }

        // B4: the add tile starts the product set-up.
        [Fact]
        public void TheAddTileStartsTheProductSetup()
        {
            using var app = new DroidApp();
            app.SignIn();
            // Waits until the add label is visible, not merely present.
            app.RunUntil(() => AndroidHost.FindView("lblAddAppliance")?.IsShown == true, "the add tile");

            // Row finds the list row that holds the add label; the tap goes to that row.
            TapRow(Row(r => r.FindViewById(Resource.Id.lblAddAppliance) != null));
            app.RunUntil(DroidApp.IsOn<WellbeingMobile.Droid.Code.UI.ProductSetup.StartProductSetupActivity>, "the product set-up");
        }

        // L1
        [Fact]
        public void TheMenuShowsTheProductInformation()
        {
            using var app = OpenMenu("Living room air");

            app.Tap("lblProductInfo");
            app.RunUntil(() => DroidApp.Shown<MyApplianceProductInfoFragment>() != null, "the product information");
            // All four strings must appear somewhere in the current screen's texts before the wait
            // passes.
            app.RunUntil(() => new[] { PureA9, "950011384", "93400029", "2.0.0" }.All(Texts(AndroidHost.CurrentRoot).Contains), "the id, PNC, serial number and firmware");
        }

        // L2: rename; the unchanged name cannot be saved.
        [Fact]
        public void TheMenuRenamesThePurifier()
        {
            using var app = OpenMenu("Bedroom air");
            try
            {
                // The rename screen opens with the current name filled in.
                app.Tap("laySettings");
                app.RunUntil(() => DroidApp.Shown<MyApplianceRenameProductFragment>() != null && AndroidHost.FindView<TextView>("etxtName")?.Text == "Bedroom air", "the rename screen");
                // Save stays disabled while the text equals the current name.
                Assert.False(AndroidHost.FindView("btnSave").Enabled, DroidApp.Screen());

                app.Type("etxtName", "Guest room air");
                app.Tap("btnSave");
                // The name is checked in the cloud, not only on screen.
                app.RunUntil(() => (string)Cloud(HttpMethod.Get, "api/Domains/Appliances/" + PureA7)["ApplianceName"] == "Guest room air", "the new name in the cloud");
                app.RunUntil(() => DroidApp.Shown<PurifierMeatBallMenuFragment>() != null && AndroidHost.FindView<TextView>("lblApplianceName")?.Text == "Guest room air", "the menu with the new name");
            }
            finally
            {
                // Renames through the cloud with PATCH whatever happened, so the seeded name
                // returns even after a failed step.
                Cloud(new HttpMethod("PATCH"), "api/Domains/Appliances/" + PureA7, new JObject { ["ApplianceName"] = "Bedroom air" });
            }
        }

        // L3: the location and its station; remove it, share it again; a fix without accuracy is not sent.
        [Fact]
        public void TheMenuShowsRemovesAndSharesThePurifierLocation()
        {
            // Snapshot of the seeded geo record, posted back in the finally block.
            var seeded = Cloud(HttpMethod.Get, "api/geo/appliances/" + PureA9);
            // The expected address texts below are this value with a space after the comma.
            Environment.SetEnvironmentVariable("WELLBEING_PLACE", "Storgatan 1,Stockholm");
            try
            {
                using var app = OpenMenu("Living room air");
                app.Tap("lblDeviceLocation");
                app.RunUntil(() => DroidApp.Shown<MyApplianceLocationFragment>() != null && AndroidHost.FindView<TextView>("deviceAddress")?.Text == "Storgatan 1, Stockholm"
                    && AndroidHost.FindView<TextView>("airMonitoringStationAddress")?.Text == "Storgatan 1, Stockholm", "the purifier's and the station's address");
                // Any digit in the hint counts as the distance being shown.
                app.RunUntil(() => AndroidHost.FindView<TextView>("air_monitoring_station_icon_hint")?.Text?.Any(char.IsDigit) == true, "the station's distance");

                app.Tap("removeLocationCta");
                // Removal needs both the "-" placeholder and a not-found reply, which
                // allowNotFound turns into null.
                app.RunUntil(() => AndroidHost.FindView<TextView>("deviceAddress").Text == "-" && Cloud(HttpMethod.Get, "api/geo/appliances/" + PureA9, allowNotFound: true) == null, "the location removed");

                // Mistake: a position without accuracy is not sent.
                Environment.SetEnvironmentVariable("WELLBEING_LOCATION", "59.40,17.95");
                // The value above has two numbers and no third, the accuracy.
                app.Tap("locationCta");
                // A fixed wait, since nothing can be polled for a call that should never happen.
                AndroidHost.RunFor(TimeSpan.FromMilliseconds(500));
                Assert.Null(Cloud(HttpMethod.Get, "api/geo/appliances/" + PureA9, allowNotFound: true));

                // Three numbers this time, so the position counts as accurate enough to send.
                Environment.SetEnvironmentVariable("WELLBEING_LOCATION", "59.40,17.95,20");
                app.Tap("locationCta");
                // Cast to double? so a missing record compares false instead of throwing.
                app.RunUntil(() => (double?)Cloud(HttpMethod.Get, "api/geo/appliances/" + PureA9, allowNotFound: true)?["Latitude"] == 59.40, "the shared location in the cloud");
                app.RunUntil(() => AndroidHost.FindView<TextView>("deviceAddress").Text == "Storgatan 1, Stockholm", "the address again");
            }
            finally
            {
                // Cleared so later tests run without these variables.
                Environment.SetEnvironmentVariable("WELLBEING_PLACE", null);
                Environment.SetEnvironmentVariable("WELLBEING_LOCATION", null);
                // Posts the snapshot back, restoring the seeded location.
                Cloud(HttpMethod.Post, "api/geo/appliances/" + PureA9, seeded);
            }
        }

        // L4
        [Fact]
        public void TheMenuSwitchesANotificationOffAndOn()
        {
            // Opens the living-room purifier's menu.
            using var app = OpenMenu("Living room air");

            app.Tap("lblNotifications");
            app.RunUntil(() => DroidApp.Shown<MyApplianceNotificationsFragment>() != null && Row(r => Texts(r).Contains("FilterLife")) != null, "the appliance's notifications");
            // The filter notification starts enabled, so the first tap disables it and the second
            // enables it again.
            foreach (var on in new[] { false, true })
            {
                AndroidHost.Tap(Row(r => Texts(r).Contains("FilterLife")).FindViewById(Resource.Id.toggle));
                // Single requires exactly one FilterLife tag in the en-US tag list.
                app.RunUntil(() => (bool)Cloud(HttpMethod.Get, $"api/v1/tags/appliances/{PureA9}/en-US").Single(t => (string)t["tag"] == "FilterLife")["enabled"] == on, "the filter notification " + on);
            }
        }

        // L5: the filter's life and type; buy one from the web shop.
        [Fact]
        public void TheMenuShowsTheFilterInformation()
        {
            using var app = OpenMenu("Living room air");

            app.Tap("layFilter1");
            app.RunUntil(() => DroidApp.Shown<MyApplianceFilterInfoFragment>() != null, "the filter screen");
            // The label shows the reported filter life as an integer followed by " %".
            Assert.Equal($"{(int)Reported(PureA9)["FilterLife"]} %", AndroidHost.FindView<TextView>("txtFilterLife").Text);
            // The description header is compared with the language service's text, not a fixed
            // string.
            Assert.Equal(DroidApp.Resolve<ILanguageService>().GetResourceString(StringKey.ParticleFilterCleanDescriptionHeader), AndroidHost.FindView<TextView>("txtDescriptionHeader").Text);
            app.Tap("btnBuyFilter");
            // The shop link is recognised by the purifier's identifier appearing in an external
            // intent's URI.
            app.RunUntil(() => AndroidHost.ExternalIntents.Any(i => i.Data?.ToString().Contains(PureA9) == true), "the web shop");
        }

        // L6, L7
        [Fact]
        public void TheMenuOpensTheUserManualAndTheWebShop()
        {
            using var app = OpenMenu("Living room air");

            app.Tap("layUserGuideLink");
            // External intents are captured by the host; the link is matched only by a path
            // fragment.
            app.RunUntil(() => AndroidHost.ExternalIntents.Any(i => i.Data?.ToString().Contains("/docs/manual/") == true), "the user manual");
            app.Tap("layWebshopLink");
            app.RunUntil(() => AndroidHost.ExternalIntents.Any(i => i.Data?.ToString().Contains("/docs/shop/") == true), "the web shop");
            // Checked last, so that both link taps and the calls before them are covered.
            NoCallRefusedSinceSignIn();
        }

        // L8: remove the appliance from the account (put back afterwards).
        [Fact]
        public void TheMenuRemovesThePurifierFromTheAccount()
        {
            // The bedroom purifier is removed, leaving the living-room tile for the check below.
            using var app = OpenMenu("Bedroom air");
            try
            {
                app.Tap("lblRemoveFromApp");
                var remove = DroidApp.Resolve<ILanguageService>().GetResourceString(StringKey.RemoveButton);
                app.RunUntil(() => AndroidHost.FindText(remove) != null, "the confirmation");
                // The confirmation button is found by its localised text.
                Assert.True(AndroidHost.Tap(AndroidHost.FindText(remove)), DroidApp.Screen());
                // The home screen must list the other purifier and no longer list this one.
                app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null && Tile("Living room air") != null && Tile("Bedroom air") == null, "the home screen without the purifier");
                Assert.DoesNotContain(PureA7, Cloud(HttpMethod.Get, "api/Domains/Appliances").Select(a => (string)a["PncId"]));
            }
            finally
            {
                // Re-adds only when it is missing, so a failure before the removal does not create
                // a second entry.
                if (!Cloud(HttpMethod.Get, "api/Domains/Appliances").Any(a => (string)a["PncId"] == PureA7))
                    Cloud(HttpMethod.Post, "api/Domains/Appliance", new JObject { ["pncId"] = PureA7, ["ApplianceName"] = "Bedroom air" });
            }
        }

        // L9: the robot's menu: mute, language, maps.
        [Fact]
        public void TheRobotMenuMutesTheRobotChangesItsLanguageAndOpensItsMaps()
        {
            // The robot has no purifier screen, so the helpers are not used.
            using var app = new DroidApp();
            try
            {
                app.SignIn();
                app.RunUntil(() => Tile("Robbie") != null, "the robot's tile");
                OpenTile(app, "Robbie", () => DroidApp.Shown<RobotDetailFragment>() != null, "the robot screen");
                // The toolbar's appInfo item opens the robot's menu.
                Assert.True(AndroidHost.SelectOptionsItem(Resource.Id.appInfo), DroidApp.Screen());
                app.RunUntil(() => DroidApp.Shown<RobotMeatBallMenuFragment>() != null, "the robot's menu");

                AndroidHost.Tap(AndroidHost.FindView("toggleMuteRobot"));
                // The seeded robot is not muted, so the single toggle mutes it.
                app.RunUntil(() => (bool)Reported(Robot)["Mute"], "the robot muted");

                // Picking a language returns to the menu, as the wait below expects.
                app.Tap("btnRobotLanguage");
                app.RunUntil(() => DroidApp.Shown<MyApplianceSelectLanguageFragment>() != null && Row(r => Texts(r).Contains("[LanguageName_de]")) != null, "the robot's languages");
                TapRow(Row(r => Texts(r).Contains("[LanguageName_de]")));
                // Both the reported language and the menu's return are needed.
                app.RunUntil(() => (string)Reported(Robot)["Language"] == "de" && DroidApp.Shown<RobotMeatBallMenuFragment>() != null, "the robot speaking German, and its menu again");

                app.Tap("btnMaps");
                app.RunUntil(() => DroidApp.Shown<MapListFragment>() != null, "the robot's maps");
            }
            finally
            {
                // While the app still runs, so that what the robot's push starts (cleaning sessions, maps) ends before it stops.
                Cloud(HttpMethod.Put, "api/Appliances/" + Robot, new JObject { ["Mute"] = false, ["Language"] = "en" });
                // Gives the app 1.5 seconds to finish what the push started before disposal.
                AndroidHost.RunFor(TimeSpan.FromSeconds(1.5));
            }
        }

        // ---------------------------------------------------------------- helpers

        /// <summary>Signs in and taps the purifier's tile on the home screen (again while the tile is still loading).</summary>
        private static DroidApp OpenPurifier(string name)
        {
            // The caller owns the returned app and disposes of it.
            var app = new DroidApp();
            app.SignIn();
            // Waits for the tile before OpenTile looks the appliance up by name.
            app.RunUntil(() => Tile(name) != null, "the tile of " + name);
            // The toolbar title must equal the name, so a different purifier's screen does not
            // pass.
            OpenTile(app, name, () => DroidApp.Shown<PurifierDetailFragment>() != null && AndroidHost.FindView<TextView>("lbl_toolbar_title_main")?.Text == name, "the purifier screen");
            // Checks the sign-in and the opening calls before the test's own steps.
            NoCallRefusedSinceSignIn();
            return app;
        }

        /// <summary>The purifier's screen, then its menu (the toolbar's info item).</summary>
        private static DroidApp OpenMenu(string name)
        {
            // The menu path starts from the purifier screen.
            var app = OpenPurifier(name);
            // The info item must exist and be selected, or the screen dump explains why not.
            Assert.True(AndroidHost.SelectOptionsItem(Resource.Id.info_menu_item), DroidApp.Screen());
            app.RunUntil(() => DroidApp.Shown<PurifierMeatBallMenuFragment>() != null, "the purifier's menu");
            return app;
        }

        /// <summary>Taps the tile once the home screen lets it open (not while the appliance is still loading).</summary>
        private static void OpenTile(DroidApp app, string name, Func<bool> opened, string what)
        {
            // Single throws unless exactly one appliance carries this name, so duplicate names
            // make the test fail here.
            var appliance = DroidApp.Resolve<IApplianceStateService>().Appliances.Single(a => a.ApplianceName == name);
            // Waits until the home view model's ViewDetailsCommand accepts this appliance, because
            // a tap before that does not open it.
            app.RunUntil(() => DroidApp.Shown<HomeFragment>()?.ViewModel.ViewDetailsCommand.CanExecute(appliance) == true, name + " ready to open");
            // The tap must reach the tile's view.
            Assert.True(AndroidHost.Tap(Tile(name)), DroidApp.Screen());
            app.RunUntil(opened, what);
        }

        /// <summary>Waits until the change is seen, then pauses as a person would before the next tap (the command's own call may still be finishing).</summary>
        private static void Seen(DroidApp app, Func<bool> condition, string what)
        {
            // Polls the change first, then pauses.
            app.RunUntil(condition, what);
            // A 300 ms pause lets the command's call finish before the next tap.
            AndroidHost.RunFor(TimeSpan.FromMilliseconds(300));
        }

        /// <summary>No call since this test's sign-in was refused as "invalid session" (concurrent calls each keep their own session).</summary>
        private static void NoCallRefusedSinceSignIn()
        {
            // The log is read once so the search and the substring use the same text.
            var output = _cloud.Output;
            // Only the part after the latest login is checked. A 401 before it is ignored, while a
            // "GET ... -> 401" after it fails the test. With no login in the log, LastIndexOf
            // gives -1 and Substring throws.
            Assert.DoesNotContain(" -> 401", output.Substring(output.LastIndexOf("POST /api/Users/Login")));
        }

        /// <summary>
        /// Single throws unless exactly one appliance of type T exists.
        /// </summary>
        private static T Purifier<T>() where T : class, IPurifierBase => DroidApp.Resolve<IApplianceStateService>().GetAppliances<T>().Single();

        /// <summary>The values in the shown page's chart.</summary>
        private static int ChartEntries() => AndroidHost.CurrentRoot.AllViews().OfType<Microcharts.Droid.ChartView>().FirstOrDefault(c => c.Id == Resource.Id.chart_view && c.IsShown)?.Chart?.Entries?.Count() ?? -1;

        /// <summary>
        /// Rows in different lists name the appliance in different views, so whichever label exists
        /// is compared with the name.
        /// </summary>
        private static View Tile(string name) => Row(r => (r.FindViewById<TextView>(Resource.Id.lblApplianceName)?.Text ?? r.FindViewById<TextView>(Resource.Id.lbl_appliance_name)?.Text) == name);

        /// <summary>The first shown row of any shown list on the screen that matches.</summary>
        private static View Row(Func<View, bool> match) => AndroidHost.CurrentRoot?.AllViews().OfType<RecyclerView>().Where(l => l.IsShown)
            .SelectMany(l => Enumerable.Range(0, l.ChildCount).Select(l.GetChildAt)).FirstOrDefault(r => r.IsShown && match(r));

        /// <summary>
        /// The casts and indexers need the full Twin.properties.reported path in the reply.
        /// </summary>
        private static JObject Reported(string pnc) => (JObject)Cloud(HttpMethod.Get, "api/Appliances/" + pnc)["Twin"]["properties"]["reported"];

        /// <summary>
        /// PUT to the commands endpoint; the JObject's properties form the command.
        /// </summary>
        private static void SendCommand(string pnc, JObject command) => Cloud(HttpMethod.Put, $"api/Appliances/{pnc}/Commands", command);
    }
}
