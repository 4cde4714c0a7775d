/*
 * Shows a full-screen Lottie loading animation that swallows touches, loops it while attached, and
 * can switch to a one-shot failure animation. Attaching to a window resets the loop counter and
 * starts the progress clip with ProgressAnimationCompleted as its end listener. Each time the clip
 * ends, that method replays it, gives up by calling the cancel callback once the counter passes
 * 30, or, after ShowFailed has set IsInFailing, swaps in the failure clip. The failure clip's end
 * calls FailAnimationCompleted and then the completion passed to ShowFailed. Detaching cancels
 * playback and clears both flags.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Airbnb.Lottie;
using Java.Lang;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI.Listeners;
using Exception = System.Exception;

namespace WellbeingMobile.Droid.Code.Common.UI.Controls
{
    public class ProgressView : RelativeLayout
    {
        /// <summary>
        /// Created once in Init and nulled only in Dispose, which is why the other members use
        /// null-conditional calls on it.
        /// </summary>
        private LottieAnimationView _animation;
        private ProgressViewColor _color;
        private Action _failCompletion;
        private Action _canceledListener;
        /// <summary>
        /// Counts progress clip completions since the last attach and is compared against 30 in
        /// ProgressAnimationCompleted.
        /// </summary>
        private int _progressCounter;

        public ProgressView(Context context, ProgressViewColor color, Action canceledListener) : base(context)
        {
            Init(context, color, canceledListener);
        }

        public ProgressView(Context context, ProgressViewColor color, Action canceledListener, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, color, canceledListener);
        }

        public ProgressView(Context context, ProgressViewColor color, Action canceledListener, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context, color, canceledListener);
        }

        public bool IsInProgress { get; private set; } = false;
        public bool IsInFailing { get; private set; } = false;

        public void ShowFailed(Action completion)
        {
            // Only state is set here. The failure clip starts at the next end of the running
            // progress clip, so the completion runs after that clip and the failure clip have both
            // finished.
            _failCompletion = completion;
            IsInProgress = false;
            IsInFailing = true;
        }

        void Init(Context context, ProgressViewColor color, Action canceledListener)
        {
            _color = color;
            _canceledListener = canceledListener;
            SetBackgroundResource(Resource.Color.wellbeing_full_transparent);
            _animation = new LottieAnimationView(context);
            _animation.SetScaleType(ImageView.ScaleType.CenterInside);
            _animation.SetAnimation(color == ProgressViewColor.Light ? "progress_light.json" : "progress_normal.json");
            // The animation is a square as wide as the device, centered in this layout.
            RelativeLayout.LayoutParams relativeLayoutParams = new LayoutParams(Util.GetDeviceWidth(), Util.GetDeviceWidth());
            relativeLayoutParams.AddRule(LayoutRules.CenterInParent);
            _animation.LayoutParameters = relativeLayoutParams;
            AddView(_animation);
        }

        void ProgressAnimationCompleted()
        {
            // The increment happens after the comparison, so the old value is tested. The cancel
            // callback fires on the 32nd completion (counter 31 > 30), and from then on the clip
            // is not replayed. This check comes before the failing check, so it also wins while
            // failing.
            if (_progressCounter++ > 30)
            {
                _canceledListener?.Invoke();
                return;
            }

            if (!IsInFailing)
            {
                _animation?.PlayAnimation();
                return;
            }

            _animation?.SetAnimation(_color == ProgressViewColor.Light ? "failed_light.json" : "failed_normal.json");
            // Cancels the clip, drops the progress listener and attaches FailAnimationCompleted,
            // so the end of the failure clip no longer loops back into this method.
            _animation?.CancelAnimation();
            _animation?.RemoveAllAnimatorListeners();
            _animation?.AddAnimatorListener(new AnimatorListener(animationEndListener: FailAnimationCompleted));
            _animation?.PlayAnimation();
        }

        void FailAnimationCompleted()
        {
            IsInFailing = false;
            _failCompletion?.Invoke();
        }

        #region OverrideFunctions

        public override bool OnTouchEvent(MotionEvent e) {
            // prevent clicks on views under this one
            return true;
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Reset on every attach, so a reused view gets a fresh 30-completion budget and starts
            // from the progress clip even if it last showed the failure clip.
            _progressCounter = 0;
            IsInProgress = true;
            _animation?.SetAnimation(_color == ProgressViewColor.Light ? "progress_light.json" : "progress_normal.json");
            // Clearing the listeners first keeps a single end handler when the view is attached
            // more than once.
            _animation?.RemoveAllAnimatorListeners();
            _animation?.AddAnimatorListener(new AnimatorListener(animationEndListener: ProgressAnimationCompleted));
            _animation?.PlayAnimation();
        }

        protected override void OnDetachedFromWindow()
        {
            _animation?.CancelAnimation();
            // Clearing the flags here means a later attach starts in progress mode rather than
            // failing.
            IsInFailing = false;
            IsInProgress = false;
            base.OnDetachedFromWindow();
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the Lottie view before the base dispose, and nulling the field turns later
            // listener callbacks into no-ops.
            _animation?.CancelAnimation();
            _animation?.Dispose();
            _animation = null;
            base.Dispose(disposing);
        }
        
        #endregion
    }
}
