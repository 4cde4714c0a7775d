/*
 * A ViewPager whose height fits its tallest currently attached page instead of filling the parent.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    public class WrapContentHeightViewPager : ViewPager
    {
        public WrapContentHeightViewPager(Context context) : base(context)
        {
        }

        public WrapContentHeightViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var maxHeight = 0;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                // Each child is measured with an unspecified height to learn its natural height,
                // using the pager's own width spec.
                child.Measure(widthMeasureSpec, View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                var height = child.MeasuredHeight;

                if (height > maxHeight)
                {
                    maxHeight = height;
                }
            }

            // An exact spec of the tallest height then drives the normal measure; with no children
            // the height is 0.
            heightMeasureSpec = View.MeasureSpec.MakeMeasureSpec(maxHeight, MeasureSpecMode.Exactly);

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
