using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid;
using WellbeingMobile.Tests.Cloud;
using Xunit;
using MvvmResolver = MvvmMobile.Core.Mvvm.Api.Resolver;

namespace WellbeingMobile.Tests.Droid
{
    /// <summary>
    /// The app started as the phone starts it (AndroidHost.Start with the Droid assembly and its
    /// output folder), from an empty store; stopped at the end of the test as the phone stops it.
    /// The host's main loop runs on the test's thread, so tests using this are synchronous.
    /// </summary>
    public sealed class DroidApp : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        // The account the cloud stand-in is seeded with.
        public const string Email = "user@example.com";
        public const string Password = "Wellbeing1!";

        // Appliances the cloud stand-in's account is seeded with.
        public const string PureA9 = "950011384934000295087076";
        public const string PureA7 = "950011524034000312345601";
        public const string Robot = "900277479938001234567890";

        public DroidApp()
        {
            // Preferences and SecureStorage (stubs/Libraries) keep their files here: a first run. The app's
            // files folder stays, since an earlier app's work still under way may be writing its log there.
            var store = Xamarin.Essentials.StoreWrites.Folder;
            if (Directory.Exists(store)) foreach (var file in Directory.GetFiles(store)) File.Delete(file);

            foreach (var copied in new[] { "AndroidManifest.xml", "Resources/layout", "Assets/settings.json" })
            {
                var path = Path.Combine(AppContext.BaseDirectory, copied);
                Assert.True(File.Exists(path) || Directory.Exists(path), $"The Droid project's {copied} is not in the test output.");
            }
            AndroidHost.Start(typeof(WellbeingApplication).Assembly, AppContext.BaseDirectory);
        }

        public static T Resolve<T>() where T : class => MvvmResolver.Resolve<T>();

        // The app goes away as on a phone: its UI hidden, its activities destroyed, its process ended.
        public void Dispose() => AndroidHost.Stop();

        /// <summary>Runs the main loop until the condition holds; fails with what the screen shows otherwise.</summary>
        public void RunUntil(Func<bool> condition, string what)
        {
            if (!AndroidHost.RunUntil(condition, Timeout)) Assert.Fail($"Timed out waiting for {what}. Screen:\n{Screen()}");
        }

        public void Tap(string idName)
        {
            RunUntil(() => AndroidHost.FindView(idName)?.IsShown == true, idName);
            Assert.True(AndroidHost.Tap(AndroidHost.FindView(idName)), $"{idName} does not take the tap. Screen:\n{Screen()}");
        }

        public void Type(string idName, string text)
        {
            RunUntil(() => AndroidHost.FindView<TextView>(idName)?.IsShown == true, idName);
            AndroidHost.Type(AndroidHost.FindView<TextView>(idName), text);
        }

        public static bool IsOn<TActivity>() where TActivity : Activity => AndroidHost.CurrentActivity is TActivity a && a.State == ActivityState.Resumed;

        /// <summary>A fragment of that type shown in the current activity (at any depth) or as a window.</summary>
        public static T Shown<T>() where T : Fragment
        {
            var window = AndroidHost.Windows.Select(w => w.Owner).OfType<T>().FirstOrDefault();
            if (window != null) return window;
            return AndroidHost.CurrentActivity is FragmentActivity activity ? Find<T>(activity.SupportFragmentManager) : null;
        }

        private static T Find<T>(FragmentManager manager) where T : Fragment
        {
            foreach (var fragment in manager.Fragments.Where(f => f.IsVisible))
            {
                if (fragment is T found) return found;
                if (Find<T>(fragment.ChildFragmentManager) is T inner) return inner;
            }
            return null;
        }

        /// <summary>From the landing screen: confirms the region where asked, then signs in through the login screen.</summary>
        public void SignIn()
        {
            RunUntil(() => IsOn<WellbeingMobile.Droid.Code.UI.IsUserInChinaActivity>() || AndroidHost.FindView("btn_login")?.IsShown == true, "the first screen");
            if (IsOn<WellbeingMobile.Droid.Code.UI.IsUserInChinaActivity>())
            {
                Tap("view_box_rest");
                Tap("btn_confirm");
            }
            Tap("btn_login");
            Type("txtUsername", DroidApp.Email);
            Type("editTxtPassword", DroidApp.Password);
            Tap("btnLogin");
        }

        public static string Screen() =>
            (AndroidHost.CurrentActivity?.GetType().Name ?? "(no activity)") + " " + string.Join(" | ", AndroidHost.Windows) + "\n" + AndroidHost.Dump();

        public static string Text(StringKey key) => Resolve<ILanguageService>().GetResourceString(key);

        public static string[] Texts() => AndroidHost.CurrentRoot is View root ? Texts(root) : new string[0];

        public static string[] Texts(View root) => root.AllViews().OfType<TextView>().Where(t => t.IsShown).Select(t => t.Text).ToArray();

        public static string[] Texts(string idName) => AndroidHost.FindView(idName) is View view ? Texts(view) : new string[0];

        public static View[] ListRows(string idName) =>
            AndroidHost.FindView<RecyclerView>(idName) is RecyclerView list && list.IsShown ? Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt).Where(v => v.IsShown).ToArray() : new View[0];

        // A tap on the row where it takes taps (its root or a view inside it).
        public static void TapRow(View row) =>
            Assert.True(AndroidHost.Tap(row.AllViews().FirstOrDefault(v => v.HasOnClickListeners)), "The row takes no tap. Screen:\n" + Screen());
    }
}
