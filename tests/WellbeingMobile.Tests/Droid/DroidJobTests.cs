/*
 * Drives the Android app through its real screens and checks what each job shows, covering
 * first-run region choice, the home list after sign-in, the profile's settings and licence
 * screens, the robot's map screens and panels, and the purifier's filter-life and remote screens.
 * Each test builds its own DroidApp and disposes it at the end. Each test moves the app forward
 * either by tapping views by their id name or by calling the navigation service directly. It then
 * waits with RunUntil for a condition on the visible screen, passing DroidApp.Screen() as the
 * failure message so a failed assertion reports what was on screen.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Push;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Core.ViewModels.Push;
using WellbeingMobile.Droid;
using WellbeingMobile.Droid.Code.Common.UI.Controls;
using WellbeingMobile.Droid.Code.UI;
using WellbeingMobile.Droid.Code.UI.ApplianceControl;
using WellbeingMobile.Droid.Code.UI.Feed;
using WellbeingMobile.Droid.Code.UI.FloorPlanner;
using WellbeingMobile.Droid.Code.UI.Home;
using WellbeingMobile.Droid.Code.UI.Push;
using WellbeingMobile.Droid.Code.UI.Settings;
using WellbeingMobile.Tests.Cloud;
using Xunit;
using static WellbeingMobile.Tests.Droid.DroidApp;

namespace WellbeingMobile.Tests.Droid
{
    /// <summary>
    /// The jobs through the app's own screens on the phone stand-in, against the cloud stand-in.
    /// </summary>
    [Collection(CloudCollection.Name)]
    public class DroidJobTests
    {
        /// <summary>
        /// Covers the first launch, before any sign-in, including the detour to the region
        /// explanation and back.
        /// </summary>
        [Fact]
        public void FirstRunAsksForTheRegionThenShowsTheLandingScreen()
        {
            // The using declaration disposes the app when the test returns, whether it passes or
            // fails.
            using var app = new DroidApp();

            app.RunUntil(DroidApp.IsOn<IsUserInChinaActivity>, "the region choice");
            // More info: the explanation (a fragment, shown in an activity of its own), and back.
            app.Tap("btn_more_info");
            // The explanation is a fragment hosted by its own activity, so the wait checks for the
            // fragment rather than for an activity type.
            app.RunUntil(() => DroidApp.Shown<WellbeingMobile.Droid.Code.UI.Account.CloudExplanationFragment>() != null, "the region explanation");
            // Back has to return to the region choice and not skip past it; the next wait checks
            // this before any option is tapped.
            AndroidHost.Back();
            app.RunUntil(DroidApp.IsOn<IsUserInChinaActivity>, "the region choice again");
            // Picks an option on the region screen; btn_confirm is only tapped after this choice
            // is made.
            app.Tap("view_box_rest");
            app.Tap("btn_confirm");

            // Being on LandingActivity is not enough, because its buttons may not be laid out yet,
            // so the wait also needs btn_login to be shown.
            app.RunUntil(() => DroidApp.IsOn<LandingActivity>() && AndroidHost.FindView("btn_login")?.IsShown == true, "the landing screen's buttons");
            // Checked only once btn_login is visible, so a missing register button shows up as a
            // failure here rather than as a timeout.
            Assert.True(AndroidHost.FindView("btn_register").IsShown, DroidApp.Screen());
        }

        /// <summary>
        /// After sign-in, the home tab must list all three appliances that the cloud holds for the
        /// user.
        /// </summary>
        [Fact]
        public void SigningInListsTheAppliancesOnTheHomeScreen()
        {
            using var app = new DroidApp();

            // SignIn performs the whole login; this test then waits on the home screen itself
            // rather than on any sign-in state.
            app.SignIn();

            // The seeded appliances' names, as the home list's rows show them.
            var names = new[] { "Living room air", "Bedroom air", "Robbie" };
            // The three names can arrive after the fragment appears, so the wait repeats until
            // every name is among the list's texts.
            app.RunUntil(() => DroidApp.IsOn<BottomNavigationActivity>() && DroidApp.Shown<HomeFragment>() != null && names.All(n => Texts("rclHomeAppliances").Contains(n)), "the appliances on the home screen");
            // The purifiers' pictures in their PM2.5 colour, not the unknown one.
            app.RunUntil(() => AndroidHost.FindView("rclHomeAppliances").AllViews().OfType<ImageView>().Count(i => i.Id == Resource.Id.imgHimalaya && i.Drawable?.ResourceName?.EndsWith("_unknown") == false) == 2, "the purifiers' pictures");
            // Each tile shows one state (the off and error states repeat the name), the cloud error stays hidden, the greeting names the user.
            Assert.All(names, n => Assert.Single(Texts("rclHomeAppliances"), n));
            // FindView must find btnRefresh for IsShown to be read; a missing view fails with an
            // exception instead of a false assertion.
            Assert.False(AndroidHost.FindView("btnRefresh").IsShown, DroidApp.Screen());
            // Contains only needs the user's first name somewhere in the heading, so a change in
            // the greeting's wording does not break the check.
            Assert.Contains("Alex", AndroidHost.FindView<TextView>("lblHeading").Text);
        }

        [Fact]
        public void ProfileOpensTheSettingsPrivacyAndLicenceScreens()
        {
            using var app = new DroidApp();
            app.SignIn();
            // The profile tab is only tapped once the home fragment exists, which means sign-in
            // has finished.
            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null, "the home screen");

            app.Tap("navigation_profile");
            app.Tap("profile_settings");
            app.RunUntil(() => DroidApp.Shown<SettingsFragment>() != null, "the settings screen");

            app.Tap("dataPrivacyView");
            // Needs both the fragment and its privacy policy row shown, because the fragment can
            // exist before its layout is visible.
            app.RunUntil(() => DroidApp.Shown<DataPrivacyFragment>() != null && AndroidHost.FindView("privacyPolicyView")?.IsShown == true, "the data privacy screen");
            AndroidHost.Back();
            app.RunUntil(() => DroidApp.Shown<SettingsFragment>() != null, "the settings screen again");

            // Reads the licence list from the same licenses.json in the test output's Assets
            // folder, so the expected counts follow the file. For example, three Appliance entries
            // mean four rows are expected below.
            var licenses = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "licenses.json")));
            app.Tap("openSourceLicensesView");
            // One row per appliance licence, then the row that leads on to the app's licences.
            app.RunUntil(() => DroidApp.Shown<ApplianceOpenSourceLicensesFragment>() != null && ListRows("rcl_generic").Length == licenses["Appliance"].Count() + 1, "the appliance licences");
            // The last row is the extra one that leads on to the app's licences.
            TapRow(ListRows("rcl_generic").Last());
            // Collects the names from the App array; each of them must appear in the list's texts.
            var appLicenses = licenses["App"].Select(l => (string)l["Name"]).ToArray();
            app.RunUntil(() => DroidApp.Shown<AppOpenSourceLicensesFragment>() != null && appLicenses.All(n => Texts("rcl_generic").Contains(n)), "the app licences");
        }

        [Fact]
        public void RobotMapScreensAndPanelsOpen()
        {
            // Opens the robot's map list, its mapping-completed screen and naming panel, then the
            // saved map's viewer and options menu.
            using var app = new DroidApp();
            app.SignIn();
            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null, "the home screen");

            // As the robot's menu opens its maps (RobotMeatBallMenuViewModel.ExecuteShowMapsCommand).
            var robot = DroidApp.Resolve<IApplianceStateService>().GetAppliances<IRobotViewModel>().Single();
            // The payload copies the robot's id, model type and view-model interface from its view
            // model; addToBackStack lets the Back presses below return to this list.
            DroidApp.Resolve<IWellbeingNavigation>().NavigateTo<IMapListViewModel>(new ApplianceIdPayload
            {
                ApplianceID = robot.ItemId,
                ModelType = robot.ModelType,
                ViewModelInterfaceType = robot.ViewModelInterfaceType
            }, addToBackStack: true, hideMenu: true);
            // The robot has two maps, one named Ground floor and one unnamed, and the steps below
            // pick each of them by that name.
            app.RunUntil(() => DroidApp.Shown<MapListFragment>() != null && ListRows("rclMaps").Length == 2, "the robot's two maps");
            // The unnamed map gets the numbered predefined name.
            Assert.EndsWith(" 1", ListRows("rclMaps").Single(r => !Texts(r).Contains("Ground floor")).FindViewById<TextView>(Resource.Id.lblMapName).Text);

            // The newly learned map: the mapping-completed screen and its naming panel.
            TapRow(ListRows("rclMaps").Single(r => !Texts(r).Contains("Ground floor")));
            // Tapping the unnamed map leads to the mapping-completed screen rather than the
            // viewer.
            app.RunUntil(() => DroidApp.Shown<RobotMappingCompletedFragment>() != null, "the mapping-completed screen");
            // As its save does once the map is kept (RobotMappingCompletedViewModel.ExecuteSaveMapCommand), without changing the cloud's map.
            var mappingCompleted = DroidApp.Shown<RobotMappingCompletedFragment>().ViewModel;
            // Passes the mapping-completed view model as the panel's owner and only the appliance
            // id in the payload.
            DroidApp.Resolve<IWellbeingNavigation>().ShowPanel(PanelTypes.RobotMapName, mappingCompleted, new ApplianceIdPayload { ApplianceID = robot.ItemId });
            app.RunUntil(() => DroidApp.Shown<RobotMapNameBottomSheet>() != null && AndroidHost.FindView("name_edit_text")?.IsShown == true, "the map name panel");
            // The first Back closes the naming panel; the second leaves the mapping-completed
            // screen, which the next wait confirms by finding the list again.
            AndroidHost.Back();
            AndroidHost.Back();

            // The saved map: the map viewer, whose menu opens the map's options panel.
            app.RunUntil(() => DroidApp.Shown<MapListFragment>() != null && ListRows("rclMaps").Length == 2, "the map list again");
            // The named map opens the map viewer instead of the mapping-completed screen.
            TapRow(ListRows("rclMaps").Single(r => Texts(r).Contains("Ground floor")));
            app.RunUntil(() => DroidApp.Shown<FloorPlannerMapFragment>() != null, "the map viewer");
            // SelectOptionsItem returns whether the menu's right-hand item was handled, so false
            // fails the test at once.
            Assert.True(AndroidHost.SelectOptionsItem(Resource.Id.menu_item_right), DroidApp.Screen());
            app.RunUntil(() => DroidApp.Shown<RobotMapMeatballBottomSheet>() != null && AndroidHost.FindView("recycleView")?.IsShown == true, "the map options panel");
        }

        [Fact]
        public void PurifierFilterLifeAndRemoteScreensOpen()
        {
            using var app = new DroidApp();
            app.SignIn();
            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null, "the home screen");
            // Exactly one appliance has the Pure A9 view model; Single throws if that changes.
            var pureA9 = DroidApp.Resolve<IApplianceStateService>().GetAppliances<IPureA9ViewModel>().Single();

            // The feed's low-filter item opens its screen.
            var lowFilter = DroidApp.Resolve<ILanguageService>().GetResourceString(StringKey.InterstitialLowFilterHeader);
            // The row is looked up again on each call, because the feed can rebuild its views. It
            // must be clickable, shown, and carry both the appliance's name and the localized
            // low-filter header.
            View FeedRow() => AndroidHost.CurrentRoot.AllViews().FirstOrDefault(v => v.HasOnClickListeners && v.IsShown
                && v.FindViewById<TextView>(Resource.Id.lblApplianceName)?.Text == pureA9.ApplianceName && v.FindViewById<TextView>(Resource.Id.lblHeader)?.Text == lowFilter);
            app.Tap("navigation_feed");
            app.RunUntil(() => FeedRow() != null, "the Pure A9's low-filter item in the feed");
            // Tap returns whether the view took the tap, so this fails if the row found cannot be
            // tapped.
            Assert.True(AndroidHost.Tap(FeedRow()), DroidApp.Screen());
            app.RunUntil(() => DroidApp.Shown<PushPurifierFilterLifeLowFragment>() != null && AndroidHost.FindView("lblFilterLife")?.IsShown == true, "the low-filter screen");

            // A filter-life push message opens its screen (as PushMessageService.ProcessFilterPercentageChangeMessage does).
            DroidApp.Resolve<IWellbeingNavigation>().NavigateTo<IFilterLifePushMessageViewModel>(new FilterLifePayload
            {
                Message = new PushMessage { Type = PushMessageTypes.FilterLife, ApplianceID = pureA9.ItemId.ToString(), ApplianceName = pureA9.ApplianceName, FilterLife = 10, FilterType = 0x41 }
            });
            // The message carries the appliance's own name, so the screen's name label has to show
            // that same text.
            app.RunUntil(() => DroidApp.IsOn<FilterLifePushMessageActivity>() && AndroidHost.FindView<TextView>("tv_appliance_name")?.Text == pureA9.ApplianceName, "the filter-life message screen");
            AndroidHost.Back();
            // Back from the message activity has to land on the main tabbed activity before the
            // remote is added to it.
            app.RunUntil(DroidApp.IsOn<BottomNavigationActivity>, "the main screen again");

            // The Pure A9's remote (nothing in the app opens it yet): its fan speed slider.
            var activity = (BottomNavigationActivity)AndroidHost.CurrentActivity;
            // Nothing opens this fragment, so it is added by hand over the current activity's
            // whole content area through a fragment transaction.
            activity.SupportFragmentManager.BeginTransaction().Add(Android.Resource.Id.Content, new PurifierRemoteControlFragment().NewInstance(pureA9)).Commit();
            app.RunUntil(() => DroidApp.Shown<PurifierRemoteControlFragment>() != null, "the purifier remote");
            var slider = AndroidHost.FindView<CircularSlider>("slider");
            // The null-conditional guard turns a missing slider into a failed assertion instead of
            // an exception.
            Assert.True(slider?.IsShown == true, DroidApp.Screen());
            // The slider's position has to match the fan speed the appliance's view model reports.
            Assert.Equal(pureA9.FanSpeed, slider.Progress);
        }
    }
}
