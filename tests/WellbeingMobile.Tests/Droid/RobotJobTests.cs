using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Droid.Code.UI.ApplianceControl;
using WellbeingMobile.Droid.Code.UI.ApplianceControl.RobotHistoryNerd;
using WellbeingMobile.Droid.Code.UI.FloorPlanner;
using WellbeingMobile.Droid.Code.UI.Home;
using WellbeingMobile.Droid.Code.UI.MyAppliances;
using WellbeingMobile.Tests.Cloud;
using Xunit;
using static WellbeingMobile.Tests.Droid.DroidApp;
using Resource = WellbeingMobile.Droid.Resource;

namespace WellbeingMobile.Tests.Droid
{
    /// <summary>
    /// The robot vacuum's jobs (jobs.md 2 D) through its own screens on the phone stand-in, against the cloud stand-in:
    /// tap the robot's tile, then its controls.
    /// </summary>
    [Collection(CloudCollection.Name)]
    public class RobotJobTests
    {
        [Fact]
        public void TheDetailScreenStartsPausesResumesAndSendsTheRobotHome()
        {
            using var app = new DroidApp();
            OpenRobot(app);
            app.RunUntil(() => Status() == DroidApp.Text(StringKey.RVCStatusCharging) && Shown("btnStart"), "the charging robot and its start button");
            // The robot's menu and back, three times: the screen again, its pager showing the timeline page only.
            for (var i = 0; i < 3; i++)
            {
                Assert.True(AndroidHost.SelectOptionsItem(Resource.Id.appInfo), DroidApp.Screen());
                app.RunUntil(() => DroidApp.Shown<RobotMeatBallMenuFragment>() != null, "the robot's menu");
                AndroidHost.Back();
                app.RunUntil(() => Shown("btnStart") && Shown("lblSubTitle") && !Shown("liveMapCanvas"), "the robot's screen with its timeline again");
            }

            app.Tap("btnStart");
            app.RunUntil(() => Status() == DroidApp.Text(StringKey.RVCStatusCleaning) && Shown("btnPause") && Shown("btnCancel") && !Shown("btnStart"), "the cleaning robot with pause and cancel");
            Assert.Equal("Cleaning", (string)Reported()["robotStatus"]);
            // The live session: its start on the screen, the cleaned floor drawn on the floor map tab.
            app.RunUntil(() => Text("lblLiveStart") != "-", "the live session's start");
            app.Tap("=" + DroidApp.Text(StringKey.RemoteFloorMapTitle));
            app.RunUntil(() => Shown("liveMapCanvas"), "the live map");

            app.Tap("btnPause");
            app.RunUntil(() => Status() == DroidApp.Text(StringKey.RVCStatusPaused) && Shown("btnResume") && !Shown("btnPause"), "the paused robot with resume");
            Assert.Equal("PausedCleaning", (string)Reported()["robotStatus"]);

            app.Tap("btnResume");
            app.RunUntil(() => Status() == DroidApp.Text(StringKey.RVCStatusCleaning) && Shown("btnPause"), "the cleaning robot again");

            // Cancel outside a pitstop sends the robot home (Home), not Stop.
            app.Tap("btnCancel");
            app.RunUntil(() => Status() == DroidApp.Text(StringKey.RVCStatusReturn), "the robot returning to its base");
            Assert.Equal("Return", (string)Reported()["robotStatus"]);
        }

        [Fact]
        public void TheModeCardSetsTheRobotsPowerMode()
        {
            using var app = new DroidApp();
            OpenRobot(app);

            app.Tap("cardMode");
            app.RunUntil(() => DroidApp.Shown<RobotModesBottomSheet>() != null && ModeRow(StringKey.RemoteCleaningModesAdaptive) != null, "the mode panel");
            // Adaptive works per zone: with no zones chosen it cannot be picked.
            Assert.False(ModeRow(StringKey.RemoteCleaningModesAdaptive).FindViewById(Resource.Id.radioButton).Enabled);

            Assert.True(AndroidHost.Tap(ModeRow(StringKey.RemoteCleaningModesPower).FindViewById(Resource.Id.radioButton)), DroidApp.Screen());
            app.RunUntil(() => (int)Reported()["PowerMode"] == 3, "the robot's power mode Power");
            AndroidHost.Back();
            app.RunUntil(() => DroidApp.Shown<RobotModesBottomSheet>() == null && Text("txtMode") == DroidApp.Text(StringKey.RemoteCleaningModesPower), "the mode card showing Power");

            // A choice made while the last one is still on its way is ignored: its answer first.
            AndroidHost.RunUntilIdle(TimeSpan.FromSeconds(1));
            app.Tap("cardMode");
            app.RunUntil(() => ModeRow(StringKey.RemoteCleaningModesRegular) != null, "the mode panel again");
            Assert.True(AndroidHost.Tap(ModeRow(StringKey.RemoteCleaningModesRegular).FindViewById(Resource.Id.radioButton)), DroidApp.Screen());
            app.RunUntil(() => (int)Reported()["PowerMode"] == 2, "the robot's power mode Regular");
        }

        [Fact]
        public void TheCleanCardCleansTheChosenZones()
        {
            using var app = new DroidApp();
            OpenRobot(app);
            var robotMode = Text("txtMode");
            // Zones are chosen while the robot is docked.
            app.RunUntil(() => Status() == DroidApp.Text(StringKey.RVCStatusCharging), "the robot charging");

            app.Tap("cardZones");
            app.Tap("radio_zones");
            app.RunUntil(() => ZoneRow("Kitchen") != null && ZoneRow("Living room") != null, "the map's clean zones");
            // Choosing a zone switches to its own (adaptive) mode; taking the last one away gives back the robot's mode.
            TapZone("Kitchen");
            app.RunUntil(() => DetailText(Resource.Id.txtMode) == DroidApp.Text(StringKey.RemoteCleaningModesAdaptive), "the adaptive mode");
            TapZone("Kitchen");
            app.RunUntil(() => DetailText(Resource.Id.txtMode) == robotMode, "the robot's own mode again");
            // Whole home takes the chosen zones away; choosing zones again shows none of them ticked.
            TapZone("Living room");
            app.Tap("radio_everywhere");
            app.Tap("radio_zones");
            app.RunUntil(() => ZoneRow("Living room") != null, "the map's clean zones again");
            Assert.False(ZoneRow("Living room").FindViewById<CheckBox>(Resource.Id.zoneCheck).Checked, DroidApp.Screen());

            TapZone("Living room");
            TapZone("Kitchen");
            AndroidHost.Back();
            app.RunUntil(() => DroidApp.Shown<RobotZonesBottomSheet>() == null && Text("txtZones") == DroidApp.Text(StringKey.RemoteCleanZones), "the clean card showing zones");

            app.Tap("btnStart");
            app.RunUntil(() => Status() == DroidApp.Text(StringKey.RVCStatusCleaning) && Shown("btnCancel"), "the robot cleaning");
            // While it cleans, the clean card opens nothing.
            app.Tap("cardZones");
            Assert.Null(DroidApp.Shown<RobotZonesBottomSheet>());

            app.Tap("btnCancel");
            app.RunUntil(() => Status() == DroidApp.Text(StringKey.RVCStatusReturn), "the robot returning");
            // The session the stand-in filed: the two chosen zones of the map, in the chosen order.
            var session = Get("api/robots/" + Robot + "/CleanedAreas?limit=1")[0]["CleaningSession"];
            var map = Get("api/robots/" + Robot + "/interactivemaps/" + (string)session["PersistentMapId"]);
            var names = session["Zones"].Select(z => (string)map["Zones"].Single(m => (string)m["Id"] == (string)z["Id"])["Name"]).ToArray();
            Assert.Equal(new[] { "Living room", "Kitchen" }, names);
        }

        [Fact]
        public void TheHistoryListsTheLatestCleaningsAndOpensOne()
        {
            using var app = new DroidApp();
            OpenRobot(app);
            var latest = Get("api/robots/" + Robot + "/CleanedAreas?limit=50").Take(3).ToArray();

            app.Tap("layoutHistoryHeader");
            // The three latest cleanings, each under the name of the map it cleaned.
            app.RunUntil(() => ListRows("rclHistoricalMaps").Length == latest.Length, "the latest cleanings' maps");
            var mapNames = Get("api/robots/" + Robot + "/interactivemaps").ToDictionary(m => (string)m["Id"], m => (string)m["Name"]);
            Assert.Equal(latest.Select(a => mapNames[(string)a["CleaningSession"]["PersistentMapId"]]), ListRows("rclHistoricalMaps").Select(r => r.FindViewById<TextView>(Resource.Id.lblMapName).Text));

            TapRow(ListRows("rclHistoricalMaps")[0]);
            app.RunUntil(() => DroidApp.Shown<RobotHistoryDetailBottomSheet>() != null && Text("lblTitle") == mapNames[(string)latest[0]["CleaningSession"]["PersistentMapId"]], "the cleaning's details");

            // Its map leads to the map's own screen (through the robot's menu and map list).
            app.Tap("goToMapsButton");
            app.RunUntil(() => DroidApp.Shown<FloorPlannerMapFragment>() != null, "the cleaned map's screen");
        }

        [Fact]
        public void TheHistoryNerdViewListsTheMonthsCleaningsAndOpensOne()
        {
            using var app = new DroidApp();
            OpenRobot(app);
            app.Tap("layoutHistoryHeader");
            app.RunUntil(() => ListRows("rclHistoricalMaps").Length > 0, "the history");

            // "Learn more" under the cleaning lifetime opens the month view.
            app.Tap("learnMoreBtn");
            var thisMonth = Get("api/robots/" + Robot + "/CleanedAreas?limit=50").Where(a => ((DateTime)a["TimeStamp"]).ToUniversalTime() >= new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, 1, 0, 0, 0, DateTimeKind.Utc)).ToArray();
            app.RunUntil(() => DroidApp.Shown<RobotHistoryNerdBottomSheet>() != null && ListRows("recycler_view_maps").Length == thisMonth.Length, "this month's cleanings");

            TapRow(ListRows("recycler_view_maps")[0]);
            app.RunUntil(() => DroidApp.Shown<RobotHistoryDetailBottomSheet>() != null, "the cleaning's details");
            // Back from it returns to the month view.
            app.Tap("btnBack");
            app.RunUntil(() => DroidApp.Shown<RobotHistoryNerdBottomSheet>() != null && DroidApp.Shown<RobotHistoryDetailBottomSheet>() == null, "the month view again");
        }

        [Fact]
        public void TheMapListKeepsAndNamesANewlyLearnedMap()
        {
            using var app = new DroidApp();
            using var restore = new MapsRestored();
            OpenRobot(app);
            restore.Keep();
            OpenMaps(app);
            var learned = Get("api/robots/" + Robot + "/interactivemaps").Single(m => !(bool)m["Freeze"]);

            // The new map (still unnamed, marked as new) opens the mapping-completed screen.
            TapRow(ListRows("rclMaps").Single(r => r.FindViewById(Resource.Id.viewCherry).IsShown));
            app.RunUntil(() => DroidApp.Shown<RobotMappingCompletedFragment>()?.ViewModel.FloorPlannerMap != null, "the mapping-completed screen with the learned map");
            app.Tap("btnSaveMap");
            app.RunUntil(() => DroidApp.Shown<RobotMapNameBottomSheet>() != null, "the map name panel");
            var kept = Get("api/robots/" + Robot + "/interactivemaps/" + (string)learned["Id"]);
            Assert.True((bool)kept["Keep"] && (bool)kept["Freeze"], kept.ToString());

            // A blank name cannot be saved.
            app.Type("name_edit_text", " ");
            app.RunUntil(() => !AndroidHost.FindView("next_button").Enabled, "save disabled for a blank name");
            app.Type("name_edit_text", "Upstairs");
            app.Tap("next_button");
            app.RunUntil(() => DroidApp.Shown<FloorPlannerMapFragment>() != null && Text("txtTitle") == "Upstairs", "the named map's screen");
            Assert.Equal("Upstairs", (string)Get("api/robots/" + Robot + "/interactivemaps/" + (string)learned["Id"])["Name"]);
        }

        [Fact]
        public void TheMapScreenAddsANamedCleanZone()
        {
            using var app = new DroidApp();
            using var restore = new MapsRestored();
            OpenRobot(app);
            restore.Keep();
            OpenMaps(app);
            var map = Get("api/robots/" + Robot + "/interactivemaps").Single(m => (string)m["Name"] == "Ground floor");
            TapRow(ListRows("rclMaps").Single(r => r.FindViewById<TextView>(Resource.Id.lblMapName).Text == "Ground floor"));
            app.RunUntil(() => DroidApp.Shown<FloorPlannerMapFragment>() != null && Text("txtTitle") == "Ground floor", "the map's screen with its map");
            AndroidHost.RunUntilIdle(TimeSpan.FromSeconds(1));

            // The menu button (a runtime id), its clean-zone option, then the place button.
            app.Tap("0x6acfc1");
            app.Tap("=" + DroidApp.Text(StringKey.MapsCleanZoneHeader).ToUpper());
            app.Tap("placeZoneButton");

            app.RunUntil(() => DroidApp.Shown<MapZoneCategoryBottomSheet>() != null && ListRows("recycleView").Length > 0, "the zone category panel");
            TapRow(ListRows("recycleView")[0]);
            app.Tap("next_button");

            app.RunUntil(() => DroidApp.Shown<MapZoneNameBottomSheet>() != null, "the zone name panel");
            // No name, or one of 15 characters or more: a note under the field, and no next.
            app.Type("name_edit_text", "");
            app.RunUntil(() => AndroidHost.FindView<Google.Android.Material.TextField.TextInputLayout>("name_layout").HelperText == DroidApp.Text(StringKey.AccountManagementEnterNameInstruction) && !AndroidHost.FindView("next_button").Enabled, "the enter-name note");
            app.Type("name_edit_text", "A very long zone name");
            app.RunUntil(() => AndroidHost.FindView<Google.Android.Material.TextField.TextInputLayout>("name_layout").HelperText == DroidApp.Text(StringKey.AccountManagementNameError), "the name-too-long note");
            // Saved under the name without its trailing space.
            app.Type("name_edit_text", "Hall ");
            app.Tap("next_button");

            app.RunUntil(() => DroidApp.Shown<MapZoneModeBottomSheet>() != null, "the zone mode panel");
            app.Tap("save_button");
            JToken Hall() => Get("api/robots/" + Robot + "/interactivemaps/" + (string)map["Id"])["Zones"].SingleOrDefault(z => (string)z["Name"] == "Hall");
            app.RunUntil(() => Hall() != null, "the new zone in the robot's map");
            Assert.Equal(map["Zones"].Count() + 1, Get("api/robots/" + Robot + "/interactivemaps/" + (string)map["Id"])["Zones"].Count());
            Assert.True(Guid.TryParse((string)Hall()["Id"], out _) && Hall()["Vertices"].Count() >= 3, Hall().ToString());

            // Placed in the middle of the map: once the map shows it, a touch there picks it; its delete button removes it after confirming.
            app.RunUntil(() => DroidApp.Shown<FloorPlannerMapFragment>().ViewModel.InteractiveMap?.Zones.Any(z => z.Name == "Hall") == true, "the map with the new zone");
            AndroidHost.RunUntilIdle(TimeSpan.FromSeconds(1));
            Assert.True(AndroidHost.TapAt(AndroidHost.FindView("mapView"), 0.5f, 0.5f), DroidApp.Screen());
            app.RunUntil(() => Text("txtTitle") == "Hall", "the new zone picked");
            app.Tap("@ic_delete");
            app.Tap("button3");
            app.RunUntil(() => Hall() == null, "the zone deleted");
        }

        // Signs in and taps the robot's tile on the home screen: its detail screen.
        private static void OpenRobot(DroidApp app)
        {
            app.SignIn();
            View Tile() => ListRows("rclHomeAppliances").FirstOrDefault(r => r.FindViewById(Resource.Id.cv_robots) != null);
            // Until the robot's state is known (the tile's loading animation gone), the tile takes no tap.
            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null && Tile()?.FindViewById(Resource.Id.progress).IsShown == false, "the robot's tile");
            Assert.True(AndroidHost.Tap(Tile()), DroidApp.Screen());
            app.RunUntil(() => DroidApp.Shown<RobotDetailFragment>() != null && Text("lblTitle") == "Robbie", "the robot's detail screen");
        }

        private static View ModeRow(StringKey title) => ListRows("recycler_modes").FirstOrDefault(r => r.FindViewById<TextView>(Resource.Id.tvTaskRobotModeTitle)?.Text == DroidApp.Text(title));

        private static View ZoneRow(string name) => ListRows("recycler_zones").FirstOrDefault(r => r.FindViewById<TextView>(Resource.Id.zoneName)?.Text == name);

        // Taps the zone's box, then lets the list settle (the chosen zones move to the top) as a person would see it.
        private static void TapZone(string name)
        {
            Assert.True(AndroidHost.Tap(ZoneRow(name).FindViewById(Resource.Id.zoneCheck)), DroidApp.Screen());
            AndroidHost.RunUntilIdle(TimeSpan.FromSeconds(1));
        }

        // From the robot's detail screen: its menu, then its maps.
        private static void OpenMaps(DroidApp app)
        {
            Assert.True(AndroidHost.SelectOptionsItem(Resource.Id.appInfo), DroidApp.Screen());
            app.Tap("btnMaps");
            app.RunUntil(() => DroidApp.Shown<MapListFragment>() != null && ListRows("rclMaps").Length == Get("api/robots/" + Robot + "/interactivemaps").Count(), "the robot's maps");
        }

        /// <summary>
        /// Puts the robot's maps and the domain's storage for it (which maps are new) back as they were,
        /// through the stand-in's own routes, for the tests that come after.
        /// </summary>
        private sealed class MapsRestored : IDisposable
        {
            private JToken _maps;
            private JToken _storage;
            private string _storagePath;

            public void Dispose()
            {
                if (_maps == null) return;
                foreach (var map in _maps) Send(HttpMethod.Put, "api/robots/" + Robot + "/interactivemaps/" + (string)map["Id"], map);
                Send(HttpMethod.Post, _storagePath, new JObject { ["Data"] = _storage["Data"] });
            }

            // Taken once the app has signed in (the routes want its token).
            public void Keep()
            {
                if (_maps != null) return;
                _maps = Get("api/robots/" + Robot + "/interactivemaps");
                _storagePath = "api/AppStorages/" + (int)Get("api/Domains")["Id"] + "?pncId=" + Robot;
                _storage = Get(_storagePath);
            }
        }

        // A text on the detail screen while a panel covers it.
        private static string DetailText(int id) => DroidApp.Shown<RobotDetailFragment>()?.View.FindViewById<TextView>(id)?.Text;

        private static string Status() => Text("lblStatus");

        private static string Text(string idName) => AndroidHost.FindView<TextView>(idName)?.Text;

        private static bool Shown(string idName) => AndroidHost.FindView(idName)?.IsShown == true;

        /// <summary>The robot's twin as the cloud stand-in holds it (GET api/Appliances/{pnc} with the app's token): its reported part.</summary>
        private static JObject Reported() => (JObject)Get("api/Appliances/" + Robot)["Twin"]["properties"]["reported"];

        private static JToken Get(string path) => Send(HttpMethod.Get, path);

        private static JToken Send(HttpMethod method, string path, JToken body = null) => Task.Run(async () =>
        {
            using var http = new HttpClient();
            using var request = new HttpRequestMessage(method, CloudStandIn.BaseUrl + path);
            if (body != null) request.Content = new StringContent(body.ToString(), System.Text.Encoding.UTF8, "application/json");
            request.Headers.Authorization = await DroidApp.Resolve<ICloudAuthorizationService>().GetAuthenticationHeader();
            using var response = await http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + text);
            return text.Length == 0 ? null : JToken.Parse(text);
        }).Result;
    }
}
