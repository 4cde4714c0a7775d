// Stands in for the phone itself: starts the app in the Android stand-in, shows its screen and takes the user's taps, touches, typing, slides, times, back key, network switch, leaving and coming back, push messages and scans, one command per line on standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Views;
using Android.Widget;
using Host = Android.App.AndroidHost;

namespace AndroidHost
{
    /// <summary>
    /// Drives the app from standard input: Main loads the app assembly, sends host log lines to
    /// standard error and uncaught exceptions to Crash, then starts the host and lets it settle (a
    /// failed start returns 1). After that it reads one command per line, skipping blank lines and
    /// lines starting with #, and echoes each command when input is redirected. Each command goes
    /// to a handler that resolves its target view through Find, checks that the view is shown and
    /// enabled, and then calls into Host. A CommandError prints an "error:" line and skips the
    /// settle step, while any other exception is printed as a crash and the loop goes on. After
    /// each other command, Settle runs the host until idle for up to five seconds and prints the
    /// toasts, notifications and outgoing intents not yet printed, using counters kept across
    /// calls; then Brief prints a one-line summary, except for "screen", which prints the full view
    /// tree instead.
    /// </summary>
    static class Program
    {
        sealed class CommandError : Exception { public CommandError(string message) : base(message) { } }

        static readonly TimeSpan SettleTime = TimeSpan.FromSeconds(5);
        static Assembly _app;
        static int _toastsSeen, _notificationsSeen, _intentsSeen;
        static string _lastCrash;

        static int Main()
        {
            _app = Assembly.Load("WellbeingMobile.Droid");
            Host.LogWritten += m => Console.Error.WriteLine("log: " + m);
            Host.UncaughtException = e => { Crash(e); return true; };
            try
            {
                Host.Start(_app, AppContext.BaseDirectory);
                Settle();
            }
            catch (Exception e) { Crash(e); return 1; }
            Console.WriteLine(Brief());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                var space = line.IndexOf(' ');
                var command = space < 0 ? line : line.Substring(0, space);
                var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (command == "quit") break;
                try
                {
                    switch (command)
                    {
                        case "screen": Settle(); Console.Write(Screen()); continue;
                        case "tap": Tap(rest); break;
                        case "tapat": TapAt(rest); break;
                        case "type": TypeText(rest); break;
                        case "slide": Slide(rest); break;
                        case "time": SetTime(rest); break;
                        case "back": Host.Back(); break;
                        case "network": Network(rest); break;
                        case "leave": Host.MoveTaskToBack(); break;
                        case "return": Host.BringToFront(); break;
                        case "wait": Host.RunFor(TimeSpan.FromMilliseconds(int.TryParse(rest, out var ms) ? ms : throw new CommandError("wait takes milliseconds"))); break;
                        case "push": Push(rest); break;
                        case "scan": ZXing.Mobile.StandInCamera.Present(rest); break;
                        default: throw new CommandError("unknown command " + command + " (screen, tap, tapat, type, slide, time, back, network, leave, return, wait, push, scan, quit)");
                    }
                }
                catch (CommandError e) { Console.WriteLine("error: " + e.Message); continue; }
                catch (Exception e) { Crash(e); }
                Settle();
                Console.WriteLine(Brief());
            }
            return 0;
        }

        // Lets the main loop and pending work run, then reports what the phone showed besides the screen.
        static void Settle()
        {
            if (!Host.RunUntilIdle(SettleTime)) Console.WriteLine("(still busy after " + SettleTime.TotalSeconds + " s)");
            var toasts = Host.Toasts;
            for (; _toastsSeen < toasts.Count; _toastsSeen++) Console.WriteLine("toast: " + toasts[_toastsSeen]);
            var notifications = Host.Notifications;
            for (; _notificationsSeen < notifications.Count; _notificationsSeen++) Console.WriteLine("notification: " + notifications[_notificationsSeen].Notification.Title + " / " + notifications[_notificationsSeen].Notification.Text);
            var intents = Host.ExternalIntents;
            for (; _intentsSeen < intents.Count; _intentsSeen++) Console.WriteLine("leaves the app: " + intents[_intentsSeen]);
        }

        // An exception the app let through: the type, message and top of the stack (once; a repeat gets one line).
        static void Crash(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
            var frames = (e.StackTrace ?? "").Split('\n').Select(f => f.Trim()).Take(8).ToList();
            var key = e.GetType().FullName + ": " + e.Message;
            if (key + frames.FirstOrDefault() == _lastCrash) { Console.WriteLine("crash again: " + key); return; }
            _lastCrash = key + frames.FirstOrDefault();
            Console.WriteLine("crash: " + key);
            foreach (var frame in frames) Console.WriteLine("  " + frame);
        }

        // ---- what the user sees ----

        static string IdName(int id)
        {
            try { return Host.Resources.GetResourceEntryName(id); }
            catch (Exception) { return "0x" + id.ToString("x"); }
        }

        static List<View> Children(ViewGroup g) => Enumerable.Range(0, g.ChildCount).Select(g.GetChildAt).ToList();

        static bool IsList(View v) => v is AndroidX.RecyclerView.Widget.RecyclerView || v is ListView;

        // Each view's label: its id name, with #N (N-th in tree order) where the id repeats, as in list rows.
        static Dictionary<View, string> Labels(View root)
        {
            var labels = new Dictionary<View, string>();
            foreach (var group in root.AllViews().Where(v => v.Id != View.NoId).GroupBy(v => v.Id))
            {
                var views = group.ToList();
                for (var i = 0; i < views.Count; i++) labels[views[i]] = IdName(group.Key) + (views.Count > 1 ? "#" + i : "");
            }
            return labels;
        }

        static string Title()
        {
            var activity = Host.CurrentActivity;
            var sb = new StringBuilder(activity?.GetType().Name ?? "(no activity)");
            if (activity is AndroidX.Fragment.App.FragmentActivity fa) AppendFragments(sb, fa.SupportFragmentManager, " > ");
            foreach (var w in Host.Windows)
            {
                sb.Append(" | ").Append(w.Kind).Append(' ').Append(w.Owner?.GetType().Name);
                if (w.Owner is Dialog d && d.Owner != null) sb.Append(" of ").Append(d.Owner.GetType().Name);
            }
            return sb.ToString();
        }

        static void AppendFragments(StringBuilder sb, AndroidX.Fragment.App.FragmentManager manager, string prefix)
        {
            foreach (var f in manager.Fragments)
            {
                sb.Append(prefix).Append(f.GetType().Name).Append(f.IsHidden ? " (hidden)" : "");
                if (f.IsAdded) AppendFragments(sb, f.ChildFragmentManager, " > ");
                prefix = ", ";
            }
        }

        static string Text(View v) => v is TextView t ? (!string.IsNullOrEmpty(t.Text) ? "\"" + t.Text.Replace("\n", "\\n") + "\"" : !string.IsNullOrEmpty(t.Hint) ? "hint=\"" + t.Hint + "\"" : "")
            : v is SeekBar s ? s.Progress + "/" + s.Max : v is TimePicker p ? p.Hour.ToString("00") + ":" + p.Minute.ToString("00") : "";

        // The drawable an image view draws (what tap @NAME names).
        static string Drawn(View v) => (v as ImageView)?.Drawable?.ResourceName;

        static string Flags(View v) => (Drawn(v) != null ? " @" + Drawn(v) : "") + (v.IsShown ? "" : " hidden") + (v.Enabled ? "" : " disabled") + (v is CompoundButton c ? (c.Checked ? " [x]" : " [ ]") : "") + (v.HasOnClickListeners ? " (tap)" : "");

        // The full screen: activity, fragments, windows, then every view with an id (and shown texts and tappable images without one); list rows numbered.
        static string Screen()
        {
            var sb = new StringBuilder("== ").Append(Title()).AppendLine();
            var root = Host.CurrentRoot;
            if (root == null) return sb.ToString();
            var labels = Labels(root);
            void Walk(View v, string indent)
            {
                if (labels.TryGetValue(v, out var label)) sb.Append(indent).Append(label).Append("  ").Append(v.GetType().Name).Append(' ').Append(Text(v)).Append(Flags(v)).AppendLine();
                else if (v.IsShown && (Text(v) != "" || Drawn(v) != null && v.HasOnClickListeners)) sb.Append(indent).Append("-  ").Append(v.GetType().Name).Append(' ').Append(Text(v)).Append(Flags(v)).AppendLine();
                if (v.Visibility != ViewStates.Visible || !(v is ViewGroup g)) return;
                var children = Children(g);
                for (var i = 0; i < children.Count; i++)
                {
                    if (IsList(v)) sb.Append(indent).Append("  row ").Append(i).AppendLine(":");
                    Walk(children[i], IsList(v) ? indent + "    " : indent);
                }
            }
            Walk(root, "  ");
            // The open context menu, else the toolbar's options menu.
            var menu = Host.TopWindow != null ? Host.TopWindow.Menu : Host.OptionsMenu as StandInMenu;
            if (menu != null)
                foreach (var item in menu.Items.Where(i => i.IsVisible)) sb.Append("  menu ").Append(IdName(item.ItemId)).Append(" \"").Append(item.Title).AppendLine("\"");
            return sb.ToString();
        }

        // One line: the title and what can be read or tapped, [N] marking list rows.
        static string Brief()
        {
            var sb = new StringBuilder("[").Append(Title()).Append("]");
            var root = Host.CurrentRoot;
            if (root == null) return sb.ToString();
            var labels = Labels(root);
            foreach (var v in root.AllViews().Where(v => v.IsShown))
            {
                if (v.Parent is View p && IsList(p)) sb.Append(" [").Append(Children((ViewGroup)p).IndexOf(v)).Append(']');
                var text = Text(v);
                if (text == "" && !v.HasOnClickListeners && !(v is CompoundButton) && !(v is EditText)) continue;
                sb.Append(' ').Append(labels.TryGetValue(v, out var label) ? label + (text == "" ? "" : "=") : Drawn(v) != null ? "@" + Drawn(v) : "").Append(text);
                if (v is CompoundButton c) sb.Append(c.Checked ? "[x]" : "[ ]");
                if (!v.Enabled) sb.Append("(off)");
            }
            return sb.ToString();
        }

        // ---- what the user does ----

        // ID or ID#N: the N-th view with that id (a name, or 0xHEX as the screen shows a runtime id) on the top-most window; on a list, N is its row.
        // =TEXT: the shown view with that text; @NAME: the shown view that draws that drawable.
        static View Find(string spec, out int id)
        {
            id = 0;
            if (spec.StartsWith("=") || spec.StartsWith("@")) return Host.FindView(spec) ?? throw new CommandError("no shown view " + (spec[0] == '=' ? "with the text " : "that draws @") + spec.Substring(1));
            var hash = spec.LastIndexOf('#');
            var name = hash < 0 ? spec : spec.Substring(0, hash);
            int? n = hash < 0 ? (int?)null : int.TryParse(spec.Substring(hash + 1), out var k) ? k : throw new CommandError("bad row number in " + spec);
            id = Host.IdOf(name);
            if (id == 0) throw new CommandError("no id named " + name);
            var root = Host.CurrentRoot;
            var targetId = id;
            var views = root?.AllViews().Where(v => v.Id == targetId).ToList() ?? new List<View>();
            if (n == null) return views.FirstOrDefault(v => v.IsShown) ?? views.FirstOrDefault();
            if (views.Count == 1 && IsList(views[0]))
            {
                var rows = Children((ViewGroup)views[0]);
                return n < rows.Count ? rows[n.Value] : throw new CommandError(name + " has " + rows.Count + " rows");
            }
            return n < views.Count ? views[n.Value] : throw new CommandError(views.Count + " views with id " + name);
        }

        static void Tap(string spec)
        {
            if (spec == "") throw new CommandError("tap ID[#N] | =TEXT | @DRAWABLE");
            var view = Find(spec, out var id);
            if (view == null)
            {
                if (Host.TopWindow?.Menu != null) { if (Host.SelectContextMenuItem(id)) return; }
                else if (Host.OptionsMenu?.FindItem(id) != null) { Host.SelectOptionsItem(id); return; }
                throw new CommandError("no view " + spec + " on this screen");
            }
            if (!view.IsShown || !view.Enabled) throw new CommandError(spec + " is " + (view.IsShown ? "disabled" : "not shown"));
            if (!Host.Tap(view)) Console.WriteLine("(nothing took the tap on " + spec + ")");
        }

        // A touch at FX, FY (fractions of the view's width and height, 0..1) of the view, e.g. on a map.
        static void TapAt(string rest)
        {
            var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 3 || !float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var fx)
                || !float.TryParse(parts[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var fy)) throw new CommandError("tapat ID[#N] FX FY");
            var view = Find(parts[0], out _) ?? throw new CommandError("no view " + parts[0] + " on this screen");
            if (!view.IsShown || !view.Enabled) throw new CommandError(parts[0] + " is " + (view.IsShown ? "disabled" : "not shown"));
            if (!Host.TapAt(view, fx, fy)) Console.WriteLine("(nothing took the touch on " + parts[0] + ")");
        }

        static void Slide(string rest)
        {
            var space = rest.LastIndexOf(' ');
            if (space < 0 || !int.TryParse(rest.Substring(space + 1), out var value)) throw new CommandError("slide ID[#N] VALUE");
            var spec = rest.Substring(0, space).Trim();
            var view = Find(spec, out _) ?? throw new CommandError("no view " + spec + " on this screen");
            if (!(view is SeekBar bar)) throw new CommandError(spec + " is a " + view.GetType().Name + ", not a seek bar");
            if (!bar.IsShown || !bar.Enabled) throw new CommandError(spec + " is " + (bar.IsShown ? "disabled" : "not shown"));
            Host.Slide(bar, value);
        }

        // The open time picker turned to HH:MM (its OK button then sets it).
        static void SetTime(string rest)
        {
            var m = Regex.Match(rest, "^([01]?\\d|2[0-3]):([0-5]\\d)$");
            if (!m.Success) throw new CommandError("time HH:MM");
            if (!Host.SetTime(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))) throw new CommandError("no time picker is open");
        }

        // The phone's network (airplane mode off or on), as Xamarin.Essentials' Connectivity reports it.
        static void Network(string rest) => Xamarin.Essentials.Connectivity.SetNetworkAccess(rest == "on" ? Xamarin.Essentials.NetworkAccess.Internet
            : rest == "off" ? Xamarin.Essentials.NetworkAccess.None : throw new CommandError("network off|on"));

        static void TypeText(string rest)
        {
            var space = rest.IndexOf(' ');
            var spec = space < 0 ? rest : rest.Substring(0, space);
            if (spec == "") throw new CommandError("type ID[#N] TEXT");
            var view = Find(spec, out _) ?? throw new CommandError("no view " + spec + " on this screen");
            if (!(view is EditText field)) throw new CommandError(spec + " is a " + view.GetType().Name + ", not an edit field");
            if (!field.IsShown || !field.Enabled) throw new CommandError(spec + " is " + (field.IsShown ? "disabled" : "not shown"));
            Host.Type(field, space < 0 ? "" : rest.Substring(space + 1));
        }

        // Firebase's part: the app's messaging service is created, handed the message on a worker thread, then destroyed.
        static void Push(string rest)
        {
            var data = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(rest, "([^\\s=]+)=(\"([^\"]*)\"|\\S*)")) data[m.Groups[1].Value] = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[2].Value;
            if (data.Count == 0) throw new CommandError("push KEY=VALUE ...");
            var type = Firebase.Messaging.FirebaseMessagingService.ServiceTypeOf(_app) ?? throw new CommandError("the app has no messaging service");
            var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type);
            service.OnCreate();
            Exception error = null;
            var worker = new Thread(() => { try { service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data)); } catch (Exception e) { error = e; } }) { IsBackground = true, Name = "Firebase-Messaging" };
            worker.Start();
            Host.RunUntil(() => !worker.IsAlive, SettleTime);
            if (worker.IsAlive) Console.WriteLine("(the messaging service is still at work)");
            else service.OnDestroy();
            if (error != null) Crash(error);
        }
    }
}
