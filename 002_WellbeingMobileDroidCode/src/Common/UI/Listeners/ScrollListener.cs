/*
 * Wraps an Action as a view tree scroll-changed listener. The callback receives no scroll values,
 * so callers must read positions themselves.
 */
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace WellbeingMobile.Droid.Code.Common.UI.Listeners {
    public class ScrollListener : Java.Lang.Object, ViewTreeObserver.IOnScrollChangedListener {
        private readonly Action _scrollChangedListener;

        public ScrollListener(Action scrollChangedListener) {
            _scrollChangedListener = scrollChangedListener;
        }

        #region IOnScrollChangedListener

        public void OnScrollChanged() {
            _scrollChangedListener?.Invoke();
        }

        #endregion
    }
}
