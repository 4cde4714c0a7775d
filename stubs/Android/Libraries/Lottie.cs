// Stands in for Com.Airbnb.Lottie's LottieAnimationView: loads the animation JSON from the app's assets and plays it for the length the JSON gives, telling animator listeners of start, repeat, end and cancel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.Animation;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace Com.Airbnb.Lottie
{
    public class LottieAnimationView : ImageView
    {
        const string AppNamespace = "http://schemas.android.com/apk/res-auto";
        readonly List<Animator.IAnimatorListener> _listeners = new List<Animator.IAnimatorListener>();
        readonly Handler _handler = new Handler(Looper.MainLooper);
        long? _durationMillis;
        bool _loop, _playing;
        int _run;

        public LottieAnimationView(Context context) : base(context) { }

        public LottieAnimationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _loop = attrs?.GetAttributeBooleanValue(AppNamespace, "lottie_loop", false) ?? false;
            var fileName = attrs?.GetAttributeValue(AppNamespace, "lottie_fileName");
            if (!string.IsNullOrEmpty(fileName)) SetAnimation(fileName);
            if (attrs?.GetAttributeBooleanValue(AppNamespace, "lottie_autoPlay", false) ?? false) PlayAnimation();
        }

        /// <summary>Reads the animation from the assets; its length is (op - ip) frames at fr frames a second.</summary>
        public void SetAnimation(string assetName)
        {
            using var reader = new StreamReader(Context.Assets.Open(assetName));
            using var json = JsonDocument.Parse(reader.ReadToEnd());
            var root = json.RootElement;
            _durationMillis = (long)((root.GetProperty("op").GetDouble() - root.GetProperty("ip").GetDouble()) / root.GetProperty("fr").GetDouble() * 1000);
            if (_playing) Schedule();
        }

        public void PlayAnimation()
        {
            _playing = true;
            foreach (var listener in _listeners.ToArray()) listener.OnAnimationStart(null);
            Schedule();
        }

        public void CancelAnimation()
        {
            if (!_playing) return;
            _playing = false;
            _run++;
            foreach (var listener in _listeners.ToArray()) listener.OnAnimationCancel(null);
        }

        public void AddAnimatorListener(Animator.IAnimatorListener listener) => _listeners.Add(listener);

        public void RemoveAllAnimatorListeners() => _listeners.Clear();

        /// <summary>Ends the current play (or starts the next loop) when the animation's length has passed.</summary>
        void Schedule()
        {
            if (_durationMillis == null) return;
            var run = ++_run;
            _handler.PostDelayed(() =>
            {
                if (run != _run || !_playing) return;
                if (_loop)
                {
                    foreach (var listener in _listeners.ToArray()) listener.OnAnimationRepeat(null);
                    Schedule();
                    return;
                }
                _playing = false;
                foreach (var listener in _listeners.ToArray()) listener.OnAnimationEnd(null);
            }, _durationMillis.Value);
        }
    }
}

// The app imports this namespace without taking anything from it; the internal marker lets the import resolve.
namespace Com.Airbnb.Lottie.Utils { internal static class NamespaceMarker { } }
