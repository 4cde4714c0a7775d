// Stands in for Google.Android.Material.Snackbar: a bar with a message and an action button, added at the bottom of the screen's root frame while shown.
using System;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Snackbar
{
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        readonly ViewGroup _parent;
        readonly int _duration;
        readonly TextView _text;
        readonly Button _action;
        readonly Handler _handler = new Handler(Looper.MainLooper);
        int _shown;

        Snackbar(ViewGroup parent, string text, int duration)
        {
            _parent = parent;
            _duration = duration;
            var context = parent.Context;
            var layout = new FrameLayout(context)
            {
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Bottom)
            };
            _text = new TextView(context) { Id = Resource.Id.snackbar_text, Text = text };
            _action = new Button(context) { Id = Resource.Id.snackbar_action, Visibility = ViewStates.Gone };
            layout.AddView(_text);
            layout.AddView(_action);
            View = layout;
        }

        public View View { get; }

        public bool IsShown => View.Parent != null;

        /// <summary>
        /// As on a phone, the bar goes into the first frame found going up from the view: the content
        /// frame if passed on the way, else the outermost frame.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration)
        {
            ViewGroup fallback = null;
            for (var current = view; current != null; current = current.Parent as View)
            {
                if (current is FrameLayout frame)
                {
                    if (frame.Id == global::Android.Resource.Id.Content) return new Snackbar(frame, text, duration);
                    fallback = frame;
                }
            }
            if (fallback == null) throw new ArgumentException("No suitable parent found from the given view. Please provide a valid view.");
            return new Snackbar(fallback, text, duration);
        }

        /// <summary>The action button: tapping it runs the listener and dismisses the bar.</summary>
        public Snackbar SetAction(string text, Action<View> listener)
        {
            _action.Text = text;
            _action.Visibility = string.IsNullOrEmpty(text) || listener == null ? ViewStates.Gone : ViewStates.Visible;
            _action.Click += (sender, e) =>
            {
                listener?.Invoke(_action);
                Dismiss();
            };
            return this;
        }

        /// <summary>Adds the bar; unless indefinite it is dismissed after the duration (short 1.5 s, long 2.75 s, else the given milliseconds).</summary>
        public void Show()
        {
            if (!IsShown) _parent.AddView(View);
            var shown = ++_shown;
            if (_duration == LengthIndefinite) return;
            var millis = _duration == LengthShort ? 1500 : _duration == LengthLong ? 2750 : _duration;
            _handler.PostDelayed(() => { if (shown == _shown) Dismiss(); }, millis);
        }

        public void Dismiss()
        {
            _shown++;
            if (IsShown) _parent.RemoveView(View);
        }
    }
}
