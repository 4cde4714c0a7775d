/*
 * A horizontal scroll view that reports when scrolling has stopped by polling ScrollX every 100
 * ms. StartScrollerTask records the position and posts a runnable. The runnable fires
 * OnScrollStopped when the position has not changed since the last check; otherwise it stores the
 * new position and reposts itself.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Java.Lang;

namespace WellbeingMobile.Droid.Code.Common.UI {
    public class CustomScrollView : HorizontalScrollView {
        int _checkInterval = 100;
        Runnable _scrollerTask;
        int _initialPosition;
        OnScrollStoppedListener _onScrollStoppedListener;
        
        public CustomScrollView(Context context, IAttributeSet attrs) : base(context, attrs) {
            _scrollerTask = new Runnable(() => {
                int newPosition = ScrollX;
                // Example: 200 and then 200 again after 100 ms fires the listener, while 150 and
                // then 200 schedules another check.
                if (_initialPosition - newPosition == 0) {
                    _onScrollStoppedListener?.OnScrollStopped();
                } else {
                    _initialPosition = ScrollX;
                    PostDelayed(_scrollerTask, _checkInterval);
                }
            });
        }

        public void SetOnScrollStoppedListener(OnScrollStoppedListener listener) {
            _onScrollStoppedListener = listener;
        }

        /// <summary>
        /// Each call posts the runnable again, so calls in quick succession run parallel polling
        /// chains.
        /// </summary>
        public void StartScrollerTask() {
            _initialPosition = ScrollX;
            PostDelayed(_scrollerTask, _checkInterval);
        }
        
        public interface OnScrollStoppedListener {
	        void OnScrollStopped();
        }
    }
}
