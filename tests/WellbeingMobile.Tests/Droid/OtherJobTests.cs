/*
 * Drives the signed-in app through tasks, feed, FAQ, profile, settings, developer and push
 * screens. Each check reads what the screens show and, where the job changes data, the tasks
 * stored in the cloud. Every test starts from a new DroidApp; SignedIn and OpenTasks bring it to
 * the home screen or the task list first. Steps tap views by id name and then wait with RunUntil
 * for the next screen. Row, ListRows and Texts find list rows by the texts they show, while Tasks
 * and AllTasks read an appliance's tasks through the cloud API. Tests that change process-wide or
 * cloud state undo it in a finally block.
 */
using System;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomNavigation;
using Newtonsoft.Json.Linq;
using WellbeingMobile.Core.Common.Helpers;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Droid;
using WellbeingMobile.Droid.Code.Common.Push;
using WellbeingMobile.Droid.Code.UI;
using WellbeingMobile.Droid.Code.UI.Account;
using WellbeingMobile.Droid.Code.UI.DevSettings;
using WellbeingMobile.Droid.Code.UI.FAQ;
using WellbeingMobile.Droid.Code.UI.FAQ.FaqQA;
using WellbeingMobile.Droid.Code.UI.Feed;
using WellbeingMobile.Droid.Code.UI.Home;
using WellbeingMobile.Droid.Code.UI.Profile;
using WellbeingMobile.Droid.Code.UI.Push;
using WellbeingMobile.Droid.Code.UI.Settings;
using WellbeingMobile.Droid.Code.UI.Task;
using WellbeingMobile.Tests.Cloud;
using Xunit;
using static WellbeingMobile.Tests.Droid.DroidApp;

namespace WellbeingMobile.Tests.Droid
{
    // Inside the namespace, so that Cloud(...) is the method, not the WellbeingMobile.Tests.Cloud namespace.
    using static CloudApi;

    /// <summary>
    /// Tasks, feed, FAQ, profile, settings, developer screens and push messages, through the app's
    /// own screens on the phone stand-in, against the cloud stand-in.
    /// </summary>
    [Collection(CloudCollection.Name)]
    public class OtherJobTests
    {
        /// <summary>
        /// The robot's appliance id, used in the cloud's task path; the robot task below is read
        /// back under it.
        /// </summary>
        private const string PureI9 = "900277479938001234567890";

        /// <summary>
        /// The list shows every appliance's tasks, and its single switch pauses and resumes all of
        /// them in the cloud.
        /// </summary>
        [Fact]
        public void TheTaskListShowsEverySchedulePausesThemAllAndResumesThem()
        {
            using var app = OpenTasks();
            // The list can fill before every row exists, so the wait needs one purifier task and
            // one robot task.
            app.RunUntil(() => Row("recyclerView", "Night") != null && Row("recyclerView", "Weekday clean") != null, "the seeded tasks");
            Assert.Contains("Living room air", Texts(Row("recyclerView", "Night")));
            Assert.Contains("Robbie", Texts(Row("recyclerView", "Weekday clean")));
            // The expected text is built from the same localized format with fan speed 2, so the
            // check does not depend on the language.
            Assert.Contains(Resolve<ILanguageService>().GetResourceString(StringKey.RemoteFanSpeed, 2), Texts(Row("recyclerView", "Night")));
            Assert.Contains(Text(StringKey.RemoteCleanZones), Texts(Row("recyclerView", "Weekday clean")));
            // The empty-state title must stay hidden once tasks are listed.
            Assert.False(AndroidHost.FindView("lblNoApplianceTitle").IsShown, DroidApp.Screen());

            app.Tap("switchEnabled");
            // AllTasks reads the cloud, not the screen, so this wait only passes once every task
            // on all three appliances is disabled.
            app.RunUntil(() => AllTasks().All(t => !(bool)t["Enabled"]), "every task paused in the cloud");
            // The same switch, tapped again, must enable every task again.
            app.Tap("switchEnabled");
            app.RunUntil(() => AllTasks().All(t => (bool)t["Enabled"]), "every task running again");
        }

        /// <summary>
        /// Creates a purifier task, checks how its form validates, then edits, disables and deletes
        /// it, comparing each step with the cloud.
        /// </summary>
        [Fact]
        public void APurifierScheduleIsAddedEditedAndDeleted()
        {
            using var app = OpenTasks();
            app.Tap("fabAddTask");
            // The add button first opens an appliance choice, and each row shows the appliance's
            // product type.
            app.RunUntil(() => Row("wifiRecyclerView", "Bedroom air") != null, "the appliance choice");
            Assert.Contains(Text(StringKey.SelectProductAirPurifier), Texts(Row("wifiRecyclerView", "Bedroom air")));
            Assert.Contains(Text(StringKey.SelectProductVacCleaner), Texts(Row("wifiRecyclerView", "Robbie")));
            TapRow(Row("wifiRecyclerView", "Bedroom air"));
            app.RunUntil(() => DroidApp.Shown<SaveTaskPurifierFragment>() != null, "the new purifier task");
            // A new task starts without the delete button, which only an existing task shows.
            Assert.False(AndroidHost.FindView("btn_delete").IsShown, "A new task has nothing to delete.");
            // The suggested name ends with a number, " 1" for the first one.
            Assert.EndsWith(" 1", AndroidHost.FindView<TextView>("txt_name").Text);

            // Mistakes: without a day and times, or with a name over 15 characters, it cannot be saved.
            app.Type("txt_name", "Wake up");
            app.Tap("btn_day_monday");
            app.Tap("btn_day_tuesday");
            // Two days but no times yet, so save stays disabled.
            Assert.False(AndroidHost.FindView("btn_save").Enabled);
            PickTime(app, "layout_time_start", 7, 30);
            PickTime(app, "layout_time_end", 9, 0);
            // With days and both times set, save becomes enabled.
            Assert.True(AndroidHost.FindView("btn_save").Enabled, DroidApp.Screen());
            // This name is 20 characters, over the 15 allowed, so save turns off again; "Wake up"
            // has 7.
            app.Type("txt_name", "A much too long name");
            Assert.False(AndroidHost.FindView("btn_save").Enabled);
            // The valid name is typed back before the fan speed step, or the later save would stay
            // disabled.
            app.Type("txt_name", "Wake up");

            // Manual mode at fan speed 3.
            app.Tap("layout_row_fan_speed");
            // Picks manual mode on the fan speed screen; the seek bar is then set to 3.
            app.Tap("layoutManual");
            AndroidHost.Slide(AndroidHost.FindView<SeekBar>("seekBarFanSpeed"), 3);
            // Back leaves the fan speed screen, and the form's summary has to end with " - 3".
            AndroidHost.Back();
            app.RunUntil(() => AndroidHost.FindView<TextView>("txt_fan_speed")?.Text?.EndsWith(" - 3") == true, "manual mode at fan speed 3");
            app.Tap("btn_save");

            app.RunUntil(() => Row("recyclerView", "Wake up") != null, "the new task in the list");
            // The times picked as 7:30 and 9:00 appear as "07:30 - 09:00", with two-digit hours
            // and minutes.
            Assert.Contains("07:30 - 09:00", Texts(Row("recyclerView", "Wake up")));
            // The new task is read back from the cloud; Single fails if there is none or more than
            // one under that name.
            var saved = Tasks(PureA7).Single(t => (string)t["Name"] == "Wake up");
            Assert.Equal(new[] { "Monday", "Tuesday" }, saved["Start"]["WeekDays"].Select(d => (string)d));
            Assert.Equal("Manual", (string)saved["Start"]["Properties"]["Workmode"]);
            Assert.Equal(3, (int)saved["Start"]["Properties"]["Fanspeed"]);
            // The end of the task turns the purifier off.
            Assert.Equal("PowerOff", (string)saved["End"]["Properties"]["Workmode"]);

            // Edit: unchanged it cannot be saved; switched off it can.
            TapRow(Row("recyclerView", "Wake up"));
            // Editing is shown by the name loaded and the delete button visible.
            app.RunUntil(() => AndroidHost.FindView<TextView>("txt_name")?.Text == "Wake up" && AndroidHost.FindView("btn_delete")?.IsShown == true, "the task to edit");
            // An unchanged task cannot be saved.
            Assert.False(AndroidHost.FindView("btn_save").Enabled);
            app.Tap("switch_enabled");
            app.Tap("btn_save");
            // Disabling is checked in the cloud, since the list alone would not show that it was
            // stored.
            app.RunUntil(() => Tasks(PureA7).Any(t => (string)t["Name"] == "Wake up" && !(bool)t["Enabled"]), "the task switched off in the cloud");

            // Delete, after confirming.
            app.RunUntil(() => Row("recyclerView", "Wake up") != null, "the task list");
            TapRow(Row("recyclerView", "Wake up"));
            app.RunUntil(() => AndroidHost.FindView<TextView>("txt_name")?.Text == "Wake up", "the task to delete");
            // Delete asks for confirmation first.
            app.Tap("btn_delete");
            // button3 is the neutral button's id in Android's alert dialog; here it confirms the
            // delete.
            app.Tap("button3");
            // Night still being listed shows the list has reloaded, so the missing row really was
            // removed.
            app.RunUntil(() => DroidApp.Shown<AllTasksFragment>() != null && Row("recyclerView", "Night") != null && Row("recyclerView", "Wake up") == null, "the list without the task");
            Assert.DoesNotContain(Tasks(PureA7), t => (string)t["Name"] == "Wake up");
        }

        [Fact]
        public void ARobotScheduleIsAddedForAZoneInPowerModeThenDeleted()
        {
            using var app = OpenTasks();
            // The robot's capabilities (power levels) come with its state, after the list.
            app.RunUntil(() => DroidApp.Resolve<IApplianceStateService>().GetAppliances<IRobotViewModel>().Single().HasPowerLevels, "the robot's capabilities");
            app.Tap("fabAddTask");
            app.RunUntil(() => Row("wifiRecyclerView", "Robbie") != null, "the appliance choice");
            TapRow(Row("wifiRecyclerView", "Robbie"));
            app.RunUntil(() => DroidApp.Shown<SaveTaskRobotFragment>() != null, "the new robot task");
            app.Type("nameBox", "Kitchen clean");
            // Picks Saturday; the cloud must then hold "Saturday" as the only weekday.
            app.Tap("btnSat");
            // Sets 14:15, which the cloud must store as the text "14:15".
            PickTime(app, "layoutRunningTime", 14, 15);

            // Mistake: without zones the adaptive mode cannot be picked.
            app.Tap("modeCell");
            // The mode list has four rows; adaptive is the last.
            app.RunUntil(() => ListRows("listMode").Length == 4, "the cleaning modes");
            var adaptive = ListRows("listMode").Last();
            // With no zone chosen yet, the adaptive row's radio button is disabled and its row
            // explains why.
            Assert.False(adaptive.FindViewById(Resource.Id.radioButton).Enabled);
            Assert.Contains(Text(StringKey.RemoteCleaningModesAdaptiveUnavailableDescription), Texts(adaptive));
            AndroidHost.Back();

            app.Tap("cleanCell");
            // Chooses to clean zones, so the map's zones are listed.
            app.Tap("radioZones");
            app.RunUntil(() => Row("recyclerZones", "Kitchen") != null, "the map's zones");
            // Tapping the zone's check box selects Kitchen; Tap returns false if the box does not
            // take it.
            Assert.True(AndroidHost.Tap(Row("recyclerZones", "Kitchen").FindViewById(Resource.Id.zoneCheck)));
            AndroidHost.Back();
            app.Tap("modeCell");
            app.RunUntil(() => ListRows("listMode").Length == 4, "the cleaning modes");
            // The first mode is picked after the zone is chosen; the cloud must then hold 3 as the
            // zone's PowerMode.
            Assert.True(AndroidHost.Tap(ListRows("listMode").First().FindViewById(Resource.Id.radioButton)));
            AndroidHost.Back();
            app.Tap("btnTaskPeriodSave");

            app.RunUntil(() => Row("recyclerView", "Kitchen clean") != null, "the new task in the list");
            var saved = Tasks(PureI9).Single(t => (string)t["Name"] == "Kitchen clean");
            Assert.Equal("14:15", (string)saved["Start"]["Time"]);
            Assert.Equal(new[] { "Saturday" }, saved["Start"]["WeekDays"].Select(d => (string)d));
            // The chosen zone is stored by its id, as the only zone.
            Assert.Equal("z-kitchen", (string)saved["Start"]["Properties"]["Zones"].Single()["GoZonesId"]);
            Assert.Equal(3, (int)saved["Start"]["Properties"]["Zones"].Single()["PowerMode"]);
            // The task is also tied to a map id, which must be present.
            Assert.NotNull((string)saved["Start"]["Properties"]["PersistentMapId"]);

            TapRow(Row("recyclerView", "Kitchen clean"));
            // The name loaded and the delete button shown mean the task is open for editing.
            app.RunUntil(() => AndroidHost.FindView<TextView>("nameBox")?.Text == "Kitchen clean" && AndroidHost.FindView("btnTaskPeriodDelete")?.IsShown == true, "the task to edit");
            app.Tap("btnTaskPeriodDelete");
            app.Tap("button3");
            app.RunUntil(() => DroidApp.Shown<AllTasksFragment>() != null && Row("recyclerView", "Weekday clean") != null && Row("recyclerView", "Kitchen clean") == null, "the list without the task");
            Assert.DoesNotContain(Tasks(PureI9), t => (string)t["Name"] == "Kitchen clean");
        }

        [Fact]
        public void TheFeedListsRecentAndOlderItemsAndOpensTheRobotsWeeklyInsight()
        {
            using var app = SignedIn();
            app.Tap("navigation_feed");
            // More than two rows means there is at least one item besides the two section headers.
            app.RunUntil(() => DroidApp.Shown<FeedFragment>() != null && ListRows("rv_feed").Length > 2, "the feed");
            // The feed tab, the third, shows the active feed icon; the profile tab keeps its own icon.
            var tabs = AndroidHost.FindView<BottomNavigationView>("navigation").Menu;
            // Only the feed tab's icon is active; the other tabs keep their inactive icons and
            // profile its own. The items are cast to read the icon each one was given.
            Assert.Equal(new[] { Resource.Drawable.Ic_home_inactive, Resource.Drawable.Ic_list_tasks_inactive, Resource.Drawable.Ic_feed_active, Resource.Drawable.Ic_account },
                Enumerable.Range(0, 4).Select(i => ((StandInMenuItem)tabs.GetItem(i)).IconResource));

            // A header row for each section, recent items first.
            var texts = ListRows("rv_feed").Select(r => Texts(r)).ToList();
            // Finds the row holding the recent header's text, or -1.
            var recent = texts.FindIndex(t => t.Contains(Text(StringKey.FeedRecentHeader)));
            var older = texts.FindIndex(t => t.Contains(Text(StringKey.FeedOlderHeader)));
            // Recent must be row 0, and the older header must come at least two rows later. For
            // example, recent 0 and older 3 leave two recent items between them.
            Assert.True(recent == 0 && older > recent + 1, DroidApp.Screen());
            // The empty-state header is hidden when the feed has items.
            Assert.False(AndroidHost.FindView("lblEmptyStateHeader").IsShown, DroidApp.Screen());
            // Looks only above the older header, so the insight found is a recent weekly insight
            // of that appliance.
            View Insight(string name) => ListRows("rv_feed").Take(older).Single(r => Texts(r).Contains(name) && Texts(r).Contains(Text(StringKey.FeedWeeklyInsightHeader)));
            // The created-date label has to end with a space and a number.
            Assert.Matches(@" \d+$", Insight("Robbie").FindViewById<TextView>(Resource.Id.lbl_created_date).Text);
            // Each text ends with its value: those the stand-in seeds for the last week, as the app formats them.
            string[] LastWords(params string[] ids) => ids.Select(id => AndroidHost.FindView<TextView>(id).Text.Split(' ').Last()).ToArray();
            // Formats as the app does: 21000 gives "21,000" with the current culture's group
            // separator, 96.5 gives "96.5", and 120 stays "120".
            string[] Formatted(params double[] values) => values.Select(v => v.ToString("#,##0.#")).ToArray();

            // The purifier's weekly insight opens its own detail screen.
            TapRow(Insight("Living room air"));
            app.RunUntil(() => DroidApp.Shown<PurifierWeeklyInsightDetailFragment>() != null, "the purifier's weekly insight");
            Assert.Equal(Formatted(120, 21000, 10, 5400), LastWords("lblBody", "lblAirCleaned", "lblBalloons", "lblParticles"));
            AndroidHost.Back();
            // Back must rebuild the feed past the older header before the next Insight lookup.
            app.RunUntil(() => DroidApp.Shown<FeedFragment>() != null && ListRows("rv_feed").Length > older, "the feed again");

            TapRow(Insight("Robbie"));
            // The robot's detail screen is a different fragment, and it names the robot.
            app.RunUntil(() => DroidApp.Shown<RobotWeeklyInsightDetailFragment>() != null && AndroidHost.FindView<TextView>("lblRobotName")?.Text == "Robbie", "the robot's weekly insight");
            Assert.Equal(Text(StringKey.FeedWeeklyInsightHeader), AndroidHost.FindView<TextView>("lblHeader").Text);
            // Each label's last word is a value: 3, 96.5, 4 and 1.
            Assert.Equal(Formatted(3, 96.5, 4, 1), LastWords("lblBody", "lblAreaCleaned", "lblCleaningSessions", "lblCharge"));
        }

        [Fact]
        public void TheFaqOpensASectionsQuestionsAndTakesLikesAndComments()
        {
            // Opens the FAQ from the profile, goes into one section, opens an answer, and sends a
            // like and comments.
            using var app = SignedIn();
            app.Tap("navigation_profile");
            app.Tap("profile_faq");
            app.RunUntil(() => DroidApp.Shown<FaqSectionsFragment>() != null && Row("rcl_generic", "Robot vacuum") != null, "the FAQ sections");
            // Comparing the flattened texts shows each section row has exactly one text, in this
            // order.
            Assert.Equal(new[] { "Air purifiers", "Robot vacuum", "Wi-Fi connection" }, ListRows("rcl_generic").SelectMany(Texts));

            TapRow(Row("rcl_generic", "Robot vacuum"));
            // Recent questions are marked new after their text.
            View QuestionRow(string text) => ListRows("rcl_generic").FirstOrDefault(r => r.FindViewById<TextView>(Resource.Id.lblQuestion)?.Text.StartsWith(text) == true);
            // Questions are matched by how their text starts, because recent ones carry a "new"
            // marker after the text.
            app.RunUntil(() => DroidApp.Shown<FaqListFragment>() != null && QuestionRow("How do I rename a map?") != null, "the section's questions");
            // Only header rows have lbl_header; the other rows give null and are filtered out,
            // leaving the two headers in order.
            Assert.Equal(new[] { "Cleaning", "Maps" }, ListRows("rcl_generic").Select(r => r.FindViewById<TextView>(Resource.Id.lbl_header)?.Text).Where(t => t != null));
            Assert.NotNull(QuestionRow("How do I clean one room only?"));
            // The answer stays hidden until its question is tapped.
            Assert.DoesNotContain("Open the map and choose rename.", Texts(QuestionRow("How do I rename a map?")));

            // The answer opens under its question.
            View Question() => QuestionRow("How do I rename a map?");
            // The tap goes to the question's own layout, not the row, so the answer opens under
            // it.
            Assert.True(AndroidHost.Tap(Question().FindViewById(Resource.Id.layout_question)));
            app.RunUntil(() => Texts(Question()).Contains("Open the map and choose rename."), "the answer");
            // The like is a tap on the heart icon inside the question.
            Assert.True(AndroidHost.Tap(Question().FindViewById(Resource.Id.img_like)));

            // A comment is sent and thanked for; a blank one is not sent.
            Assert.True(AndroidHost.Tap(Question().FindViewById(Resource.Id.img_comment)));
            // The comment box only appears after the comment icon is tapped.
            app.RunUntil(() => Question().FindViewById(Resource.Id.txt_comment).IsShown, "the comment box");
            // The number of toasts so far is saved first, so only new toasts are counted.
            var toasts = AndroidHost.Toasts.Count;
            AndroidHost.Type(Question().FindViewById<TextView>(Resource.Id.txt_comment), "   ");
            AndroidHost.Tap(Question().FindViewById(Resource.Id.btn_comment));
            // Waits a fixed 200 ms, because there is nothing to wait for when no toast is
            // expected.
            AndroidHost.RunFor(TimeSpan.FromMilliseconds(200));
            // A comment of spaces only is not sent, so no thank-you toast appears.
            Assert.Equal(toasts, AndroidHost.Toasts.Count);
            AndroidHost.Type(Question().FindViewById<TextView>(Resource.Id.txt_comment), "Where is rename?");
            Assert.True(AndroidHost.Tap(Question().FindViewById(Resource.Id.btn_comment)));
            // Skip passes over toasts shown before, so only a toast after the real comment counts.
            app.RunUntil(() => AndroidHost.Toasts.Skip(toasts).Contains(Text(StringKey.FAQFeedbackToast)), "the thanks for the comment");
        }

        [Fact]
        public void AnOfflinePurifiersTileShowsItUnavailableAndItsLinkOpensTheFaqsWiFiSection()
        {
            // The finally block restores the appliance even when an assertion fails.
            try
            {
                // Marks the Bedroom air purifier offline before sign-in, so the home list shows it
                // that way from the start.
                Offline(PureA7);
                using var app = SignedIn();
                // Looks the tile up again on each call, as the list can rebuild it.
                View Tile() => Row("rclHomeAppliances", "Bedroom air");
                // The error link button is what the offline tile shows, so the wait is for it.
                app.RunUntil(() => Tile()?.FindViewById(Resource.Id.btnErrorCta)?.IsShown == true, "the offline purifier's link");
                Assert.Contains(Text(StringKey.AirDimensionUnavailableHeader), Texts(Tile()));
                Assert.True(AndroidHost.Tap(Tile().FindViewById(Resource.Id.btnErrorCta)));

                // The link goes straight to the Wi-Fi section's question list.
                app.RunUntil(() => DroidApp.Shown<FaqListFragment>() != null && Texts("rcl_generic").Any(t => t.StartsWith("My appliance is offline")), "the Wi-Fi section's questions");
                // The robot section's question must not be listed, which confirms it is the Wi-Fi
                // section.
                Assert.DoesNotContain(Texts("rcl_generic"), t => t.StartsWith("How do I rename a map?"));
                AndroidHost.Back();
                // Back returns to the section list, so the section was opened on top of it.
                app.RunUntil(() => DroidApp.Shown<FaqSectionsFragment>() != null, "the FAQ sections under it");
            }
            finally { Offline(); }
        }

        [Fact]
        public void TheProfileOpensSupportAndTheVoiceAssistantHintsForTheOwnedAppliances()
        {
            // The flag service (the ConfigCat stand-in) has the voice assistant's flag on, the e-mail entry's off.
            Environment.SetEnvironmentVariable("WELLBEING_FLAGS", "wellbeingGooglehHomeBeta");
            // WELLBEING_FLAGS is process-wide, so the finally clears it for the tests that run
            // later.
            try
            {
                using var app = SignedIn();
                // The profile shows the shop only once the web-shop list, fetched after sign-in, is in.
                app.RunUntil(() => !string.IsNullOrEmpty(DroidApp.Resolve<IWebShopService>().GetWebShopUrl(WebShopUrlType.Profile)), "the web-shop list");
                app.Tap("navigation_profile");
                // The voice assistant entry shows only because its flag is set in the environment
                // variable.
                app.RunUntil(() => DroidApp.Shown<ProfileFragment>() != null && AndroidHost.FindView("profile_voice_assistant")?.IsShown == true, "the profile menu with the voice assistant");

                // Mistake: a beta entry whose flag is off stays hidden.
                Assert.False(AndroidHost.FindView("profile_email_us").IsShown);

                // Support opens the page for the user's country group (the seeded user is in the US).
                var opened = AndroidHost.ExternalIntents.Count;
                // Support opens an external page, counted through the intents the host records.
                app.Tap("profile_support");
                app.RunUntil(() => AndroidHost.ExternalIntents.Count > opened, "the support page");
                // The US user gets the USAOrCanada support link from the boot settings.
                Assert.Equal(DroidApp.Resolve<IAppDataService>().BootSettings.Links.SupportUrls.USAOrCanada, AndroidHost.ExternalIntents.Last().Data.ToString());
                app.Tap("profile_shop");
                // Support already added one intent, so the shop must bring the count past opened +
                // 1.
                app.RunUntil(() => AndroidHost.ExternalIntents.Count > opened + 1, "the web shop");
                // The shop's page for the profile, from the web-shop list fetched after sign-in.
                Assert.EndsWith("/US/profile", AndroidHost.ExternalIntents.Last().Data.ToString());

                // The voice assistant screen: the robot's and the purifiers' commands.
                app.Tap("profile_voice_assistant");
                // The robot's commands are expected first, then the purifier's, each in the order
                // listed.
                var robot = new[] { StringKey.GoogleAssistantCommandStartVacuum, StringKey.GoogleAssistantCommandStopVacuum, StringKey.GoogleAssistantCommandPauseVacuum, StringKey.GoogleAssistantCommandSendHome };
                var purifier = new[] { StringKey.GoogleAssistantCommandPurifierOn, StringKey.GoogleAssistantCommandPurifierOff, StringKey.GoogleAssistantCommandPurifierSmartMode, StringKey.GoogleAssistantCommandPurifierFanSpeed };
                var expected = robot.Concat(purifier).Select(Text).ToArray();
                // SequenceEqual needs the exact order and count of the flattened row texts.
                app.RunUntil(() => DroidApp.Shown<VoiceAssistantFragment>() != null && ListRows("rcl_vaCommands").SelectMany(Texts).SequenceEqual(expected), "the voice commands");
            }
            finally { Environment.SetEnvironmentVariable("WELLBEING_FLAGS", null); }
        }

        [Fact]
        public void TheSettingsShowTheUnitsAndOpenTheLegalTextAndALicence()
        {
            // Checks the units and version in settings, the legal link, and one app licence's
            // link.
            using var app = SignedIn();
            app.Tap("navigation_profile");
            app.Tap("profile_settings");
            app.RunUntil(() => DroidApp.Shown<SettingsFragment>() != null, "the settings");

            // The seeded user's units are metric.
            var units = string.Join(", ", new[] { StringKey.ProfileUnitsMetersShort, StringKey.ProfileUnitsCelsiusShort, StringKey.DistanceUnitKilometerShort }.Select(Text));
            // The metric short names are joined with ", " as one text of the units row.
            app.RunUntil(() => Texts("measurementUnitsView").Contains(units), "the units");
            // The version label must end with a space and the version the platform service
            // reports.
            Assert.EndsWith(" " + DroidApp.Resolve<IPlatformService>().GetAppVersion(), AndroidHost.FindView<TextView>("lblAppVersion").Text);

            // The terms for the user's country and language.
            var opened = AndroidHost.ExternalIntents.Count;
            app.Tap("legalView");
            app.RunUntil(() => AndroidHost.ExternalIntents.Count > opened, "the legal text");
            // The link ends with the user's country then language, US then en.
            Assert.EndsWith("/terms/US/en", AndroidHost.ExternalIntents.Last().Data.ToString());

            // An app licence opens its link.
            app.Tap("openSourceLicensesView");
            app.RunUntil(() => DroidApp.Shown<ApplianceOpenSourceLicensesFragment>() != null && ListRows("rcl_generic").Length > 0, "the appliance licences");
            // The last appliance-licence row leads on to the app's licences.
            TapRow(ListRows("rcl_generic").Last());
            app.RunUntil(() => DroidApp.Shown<AppOpenSourceLicensesFragment>() != null && ListRows("rcl_generic").Length > 0, "the app licences");
            // Takes the first entry of the App array in licenses.json; its Name finds the row and
            // its Link is the page expected.
            var licence = JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", "licenses.json")))["App"].First;
            TapRow(Row("rcl_generic", (string)licence["Name"]));
            // Data? lets the wait go on while the last intent carries no URI.
            app.RunUntil(() => AndroidHost.ExternalIntents.Last().Data?.ToString() == (string)licence["Link"], "the licence's link");
        }

        [Fact]
        public void TheDeveloperMenuSwitchesTheCloudOnlyWhereTheBuildAllowsIt()
        {
            // Starts from first launch, because the developer menu is only on the login screen.
            using var app = new DroidApp();
            app.RunUntil(DroidApp.IsOn<IsUserInChinaActivity>, "the region choice");
            app.Tap("view_box_rest");
            app.Tap("btn_confirm");
            app.RunUntil(() => DroidApp.IsOn<LandingActivity>() && AndroidHost.FindView("btn_login")?.IsShown == true, "the landing screen");

            // Mistake: this build's environment.json does not allow cloud selection, so the login screen hides the menu.
            app.Tap("btn_login");
            app.RunUntil(() => DroidApp.IsOn<LoginActivity>() && AndroidHost.FindView("btnLogin")?.IsShown == true, "the login screen");
            // With cloud selection off, the login screen keeps the developer menu hidden.
            Assert.False(AndroidHost.FindView("dev_menu").IsShown);
            AndroidHost.Back();
            app.RunUntil(() => DroidApp.IsOn<LandingActivity>() && AndroidHost.FindView("btn_login")?.IsShown == true, "the landing screen again");

            // A developer build allows it.
            var appData = DroidApp.Resolve<IAppDataService>();
            // Turns on cloud selection in the running app's settings; the login screen is opened
            // again after this.
            appData.EnvironmentSettings.EnableCloudSelection = true;
            app.Tap("btn_login");
            app.Tap("dev_menu");
            var clouds = Enum.GetValues<CloudId>();
            // The menu lists one row per CloudId value.
            app.RunUntil(() => DroidApp.Shown<DevSettingsFragment>() != null && ListRows("cloudRecyclerView").Length == clouds.Length, "the cloud list");
            // Picks a cloud that is neither Default nor the current one; First throws if no such
            // value exists.
            var other = clouds.First(c => c != CloudId.Default && c != appData.CurrentCloud);
            // Rows are found by the enum value's name.
            TapRow(Row("cloudRecyclerView", other.ToString()));
            // Picking a cloud closes the menu and changes CurrentCloud.
            app.RunUntil(() => DroidApp.Shown<DevSettingsFragment>() == null && appData.CurrentCloud == other, "the cloud switched");
        }

        [Fact]
        public void TheControlTestingScreenSpinsItsButtonAndOpensTheFilterMessage()
        {
            using var app = SignedIn();
            // Nothing in the app leads to it.
            DroidApp.Resolve<IWellbeingNavigation>().NavigateTo<IControlTestingViewModel>();
            // The spin-on button being shown means the screen has laid out.
            app.RunUntil(() => DroidApp.IsOn<ControlTestingActivity>() && AndroidHost.FindView("btn_spin_on")?.IsShown == true, "the control testing screen");

            app.Tap("btn_spin_on");
            // The spinner lives inside the view named button and shows after btn_spin_on.
            Assert.True(AndroidHost.FindView("button").FindViewById(Resource.Id.Spinner).IsShown);
            app.Tap("btn_spin_off");
            // btn_spin_off hides it again.
            Assert.False(AndroidHost.FindView("button").FindViewById(Resource.Id.Spinner).IsShown);

            // Its view model's test command (no button calls it) opens the filter-life message with sample data.
            ((ControlTestingActivity)AndroidHost.CurrentActivity).ViewModel.TestCommand.Execute();
            // The sample data names Living room air, so the message screen shows that name.
            app.RunUntil(() => DroidApp.IsOn<FilterLifePushMessageActivity>() && AndroidHost.FindView<TextView>("tv_appliance_name")?.Text == "Living room air", "the filter-life message for the sample's appliance");
        }

        [Fact]
        public void APushMessageIsNotifiedAndOpensItsScreenOrAnAlert()
        {
            using var app = SignedIn();
            // The main screen is needed so a push in the foreground can open its screen there.
            app.RunUntil(DroidApp.IsOn<BottomNavigationActivity>, "the main screen");

            // A filter message for the Pure A9: a notification, and in the foreground its screen.
            Push(app, ("title", "Filter low"), ("body", "Change the filter soon"), ("categoryId", "FilterLife"), ("pncid", PureA9),
                ("appliancename", "Living room air"), ("filtertype", "65"), ("filterlife", "10"));
            // The notification is checked straight after Push, which has already waited for the
            // service.
            Assert.Equal("Filter low", AndroidHost.Notifications.Last().Notification.Title);
            app.RunUntil(() => DroidApp.IsOn<FilterLifePushMessageActivity>() && AndroidHost.FindView<TextView>("tv_appliance_name")?.Text == "Living room air", "the filter-life message");
            // The title is the localized low-filter header, not the push's own title.
            Assert.Equal(Text(StringKey.InterstitialLowFilterHeader), AndroidHost.FindView<TextView>("tv_title").Text);
            Assert.NotNull(AndroidHost.FindView<ImageView>("img_filter").Drawable);
            // Cancel closes the message screen and returns to the main one.
            app.Tap("btn_cancel");
            app.RunUntil(DroidApp.IsOn<BottomNavigationActivity>, "the main screen again");

            // Mistakes: without an appliance id it falls back to an alert; without title and body nothing is shown.
            Push(app, ("title", "News"), ("body", "Something new"), ("categoryId", "other"));
            // A push with no appliance id shows its title and body as an alert.
            app.RunUntil(() => AndroidHost.FindText("News")?.IsShown == true && AndroidHost.FindText("Something new")?.IsShown == true, "the alert");
            // button2 is the alert dialog's negative button, which dismisses the alert.
            app.Tap("button2");
            var notifications = AndroidHost.Notifications.Count;
            Push(app, ("categoryId", "other"));
            // A push with no title or body adds no notification.
            Assert.Equal(notifications, AndroidHost.Notifications.Count);
            // Nor does it leave any window open.
            Assert.Empty(AndroidHost.Windows);
        }

        // ---------------------------------------------------------------- helpers

        private static DroidApp SignedIn()
        {
            // Signs in and waits for the home fragment, so every caller starts on the home tab.
            var app = new DroidApp();
            app.SignIn();
            app.RunUntil(() => DroidApp.Shown<HomeFragment>() != null, "the home screen");
            return app;
        }

        /// <summary>
        /// Opens the tasks tab from the home screen and waits until it lists at least one row.
        /// </summary>
        private static DroidApp OpenTasks()
        {
            var app = SignedIn();
            app.Tap("navigation_tasks");
            app.RunUntil(() => DroidApp.Shown<AllTasksFragment>() != null && ListRows("recyclerView").Length > 0, "the task list");
            return app;
        }

        // As Firebase delivers a message: the app's messaging service is created and handed it on a worker thread.
        private static void Push(DroidApp app, params (string Key, string Value)[] data)
        {
            // The service is built and started by hand, since nothing else creates it here.
            var service = new WellbeingFirebaseMessagingService();
            service.OnCreate();
            // The message is built from the key-value pairs, which must have distinct keys or
            // ToDictionary throws. A background thread does not keep the process alive if the
            // service hangs.
            var worker = new System.Threading.Thread(() => service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data.ToDictionary(d => d.Key, d => d.Value)))) { IsBackground = true };
            worker.Start();
            // Waiting through RunUntil rather than Join keeps the app running while the worker
            // works.
            app.RunUntil(() => !worker.IsAlive, "the messaging service");
            // OnDestroy mirrors the OnCreate above once the message has been handled.
            service.OnDestroy();
            // Lets any work the message queued settle for up to five seconds before the caller
            // checks the results.
            AndroidHost.RunUntilIdle(TimeSpan.FromSeconds(5));
        }

        // Opens the time picker of that row and sets the time with it.
        private static void PickTime(DroidApp app, string row, int hour, int minute)
        {
            // Tapping the row opens its time picker.
            app.Tap(row);
            // SetTime returns bool, so it is retried until it succeeds.
            app.RunUntil(() => AndroidHost.SetTime(hour, minute), "the time picker");
            // button1 is the dialog's positive button, which keeps the time.
            app.Tap("button1");
        }

        /// <summary>
        /// Joins the tasks of the two purifiers and the robot into one array.
        /// </summary>
        private static JToken[] AllTasks() => new[] { PureA9, PureA7, PureI9 }.SelectMany(Tasks).ToArray();

        /// <summary>
        /// Reads an appliance's tasks from the cloud's api/Appliances/{pnc}/tasks endpoint on every
        /// call, so a check always sees the current data.
        /// </summary>
        private static JToken[] Tasks(string pnc) => Cloud(HttpMethod.Get, $"api/Appliances/{pnc}/tasks").ToArray();

        // The row of that list showing the text, or null.
        private static View Row(string list, string text) => ListRows(list).FirstOrDefault(r => Texts(r).Contains(text));
    }
}
