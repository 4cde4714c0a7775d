/*
 * A one-shot pre-draw hook that, on the first pre-draw pass, unregisters itself from the view's
 * tree observer and then runs the given action.
 */
using System;
using Android.Runtime;
using Android.Views;

namespace WellbeingMobile.Droid.Code.Common.UI.Listeners
{
    public class PreDrawListener : Java.Lang.Object, ViewTreeObserver.IOnPreDrawListener
    {
        private readonly Action _preDrawListener;
        private readonly View _view;

        public PreDrawListener(View view, Action mapReadyListener)
        {
            _view = view;
            _preDrawListener = mapReadyListener;
        }

        #region IOnPreDrawListener
        
        public bool OnPreDraw()
        {
            _view?.ViewTreeObserver.RemoveOnPreDrawListener(this);
            _preDrawListener?.Invoke();

            // Returning true lets the current draw pass proceed.
            return true;
        }

        #endregion
    }
}
