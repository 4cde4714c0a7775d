/*
 * Adapts Android's animator listener interface to optional .NET delegates. Each of the four
 * callbacks invokes the matching Action passed to the constructor, and a null Action makes that
 * callback do nothing. Extending Java.Lang.Object lets the instance be handed to Java code such as
 * the Lottie view's AddAnimatorListener.
 */
using System;
using Android.Runtime;

namespace WellbeingMobile.Droid.Code.Common.UI.Listeners
{
    public class AnimatorListener : Java.Lang.Object, Android.Animation.Animator.IAnimatorListener
    {
        private readonly Action _animationCancelListener;
        private readonly Action _animationEndListener;
        private readonly Action _animationRepeatListener;
        private readonly Action _animationStartListener;

        /// <summary>
        /// Every argument is optional, so callers name only the events they need, as ProgressView
        /// does with animationEndListener.
        /// </summary>
        public AnimatorListener(Action animationCancelListener = null, Action animationEndListener = null, Action animationRepeatListener = null, Action animationStartListener = null)
        {
            _animationCancelListener = animationCancelListener;
            _animationEndListener = animationEndListener;
            _animationRepeatListener = animationRepeatListener;
            _animationStartListener = animationStartListener;
        }

        #region IAnimatorListener

        public void OnAnimationCancel(Android.Animation.Animator animation)
        {
            _animationCancelListener?.Invoke();
        }

        public void OnAnimationEnd(Android.Animation.Animator animation)
        {
            _animationEndListener?.Invoke();
        }

        public void OnAnimationRepeat(Android.Animation.Animator animation)
        {
            _animationRepeatListener?.Invoke();
        }

        public void OnAnimationStart(Android.Animation.Animator animation)
        {
            _animationStartListener?.Invoke();
        }

        #endregion
    }
}
