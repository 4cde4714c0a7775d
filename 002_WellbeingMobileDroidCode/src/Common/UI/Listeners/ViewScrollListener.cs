/*
 * Two adapters that forward scrolling to an Action taking an int pair. ViewScrollListener passes a
 * view's new absolute scroll position. RecyclerViewScrollListener passes the change since the
 * previous callback, so the pair means different things in each.
 */
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace WellbeingMobile.Droid.Code.Common.UI.Listeners
{
    public class ViewScrollListener : Java.Lang.Object, View.IOnScrollChangeListener
    {
        private readonly Action<(int, int)> _scrollChangedListener;

        public ViewScrollListener(Action<(int, int)> scrollChangedListener)
        {
            _scrollChangedListener = scrollChangedListener;
        }

        #region IOnScrollChangeListener

        public void OnScrollChange(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY)
        {
            // The old positions are dropped, and the tuple is (scrollX, scrollY).
            _scrollChangedListener?.Invoke((scrollX, scrollY));
        }

        #endregion
    }

    public class RecyclerViewScrollListener : RecyclerView.OnScrollListener
    {
        private readonly Action<(int, int)> _scrollChangedListener;

        public RecyclerViewScrollListener(Action<(int, int)> scrollChangedListener)
        {
            _scrollChangedListener = scrollChangedListener;
        }

        #region OnScrollListener
        
        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            // dx and dy are deltas, e.g. (0, 12) after the list scrolls 12 pixels down.
            _scrollChangedListener?.Invoke((dx, dy));
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            // Scroll state changes are not forwarded to the Action.
            base.OnScrollStateChanged(recyclerView, newState);
        }

        #endregion
    }
}
