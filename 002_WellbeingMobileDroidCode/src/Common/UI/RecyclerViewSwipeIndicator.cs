/*
 * An item decoration that draws page dots under a horizontal RecyclerView. GetItemOffsets reserves
 * a 40 dp strip below each item. OnDrawOver centers one gray circle per adapter item in that
 * strip, then draws an orange circle that slides from the first visible item's dot toward the next
 * as that item is swiped out. All sizes are density-scaled dp values, one Paint is recolored for
 * each pass, and the layout manager must be a LinearLayoutManager.
 */
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using WellbeingMobile.Droid.Code.Common.Helpers;
using AndroidX.RecyclerView.Widget;
using System;

namespace WellbeingMobile.Droid.Code.Common.UI {
    public class RecyclerViewSwipeIndicator : RecyclerView.ItemDecoration {

        /// <summary>
        /// System display density; e.g. at 3.0 the strip is 120 px tall, dots are 12 px wide and
        /// gaps are 24 px.
        /// </summary>
        private static readonly float DP = Resources.System.DisplayMetrics.Density;
        private readonly int mIndicatorHeight = (int)(DP * 40);
        private readonly float mIndicatorStrokeWidth = DP * 4;
        private readonly float mIndicatorItemLength = DP * 4;
        private readonly float mIndicatorItemPadding = DP * 8;

        /// <summary>
        /// Eases the swipe fraction so the highlight starts and ends slowly.
        /// </summary>
        private readonly AccelerateDecelerateInterpolator mInterpolator = new AccelerateDecelerateInterpolator();

        private readonly Paint mPaint;

        public RecyclerViewSwipeIndicator() {
            mPaint = new Paint();
            mPaint.StrokeWidth = mIndicatorStrokeWidth;
            mPaint.SetStyle(Paint.Style.Stroke);
            mPaint.AntiAlias = true;
        }

        public override void OnDrawOver(Canvas c, RecyclerView parent, RecyclerView.State state) {
            base.OnDrawOver(c, parent, state);

            int itemCount = parent.GetAdapter().ItemCount;

            // center horizontally, calculate width and subtract half from center
            float totalLength = mIndicatorItemLength * itemCount;
            // Math.Max keeps the gap total at zero, not negative, for an empty adapter.
            float paddingBetweenItems = Math.Max(0, itemCount - 1) * mIndicatorItemPadding;
            float indicatorTotalWidth = totalLength + paddingBetweenItems;
            // Example at density 1 with 3 items on a 300 px wide list: 12 px of dots plus 16 px of
            // gaps make 28 px, so the first dot center lands at (300 - 28) / 2 = 136.
            float indicatorStartX = (parent.Width - indicatorTotalWidth) / 2F;

            // center vertically in the allotted space
            float indicatorPosY = parent.Height - mIndicatorHeight / 2F;

            drawInactiveIndicators(parent.Context, c, indicatorStartX, indicatorPosY, itemCount);

            // find active page (which should be highlighted)
            var layoutManager = (LinearLayoutManager)parent.GetLayoutManager();
            // When no item is visible no highlight is drawn, although the gray dots already are.
            int activePosition = layoutManager.FindFirstVisibleItemPosition();
            if (activePosition == RecyclerView.NoPosition) {
                return;
            }

            // find offset of active page (if the user is scrolling)
            View activeChild = layoutManager.FindViewByPosition(activePosition);
            int left = activeChild.Left;
            int width = activeChild.Width;
            int right = activeChild.Right;

            // on swipe the active item will be positioned from [-width, 0]
            // interpolate offset for smooth animation
            float progress = mInterpolator.GetInterpolation(left * -1 / (float)width);
            drawHighlights(parent.Context, c, indicatorStartX, indicatorPosY, activePosition, progress);
        }

        private void drawInactiveIndicators(Context ctx, Canvas c, float indicatorStartX, float indicatorPosY, int itemCount) {
            mPaint.Color = Util.GetColor(ctx, Resource.Color.wellbeing_medium_gray);

            // width of item indicator including padding
            float itemWidth = mIndicatorItemLength + mIndicatorItemPadding;

            float start = indicatorStartX;
            for (int i = 0; i < itemCount; i++) {
                // draw the line for every item
                c.DrawCircle(start, indicatorPosY, mIndicatorItemLength / 2F, mPaint);
                start += itemWidth;
            }
        }

        private void drawHighlights(Context ctx, Canvas c, float indicatorStartX, float indicatorPosY, int highlightPosition, float progress) {
            mPaint.Color = Util.GetColor(ctx, Resource.Color.wellbeing_orange);

            // width of item indicator including padding
            float itemWidth = mIndicatorItemLength + mIndicatorItemPadding;

            // With no swipe the highlight sits exactly on the active dot.
            if (progress == 0F) {
                // no swipe, draw a normal indicator
                float highlightStart = indicatorStartX + itemWidth * highlightPosition;
                c.DrawCircle(highlightStart, indicatorPosY, mIndicatorItemLength / 2F, mPaint);
            } else {
                float highlightStart = indicatorStartX + itemWidth * highlightPosition;
                // calculate partial highlight
                float partialLength = mIndicatorItemLength * progress + mIndicatorItemPadding * progress;

                // draw the cut off highlight
                c.DrawCircle(highlightStart + partialLength, indicatorPosY, mIndicatorItemLength / 2F, mPaint);
            }
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state) {
            base.GetItemOffsets(outRect, view, parent, state);
            // Every item gets this bottom offset, which leaves room for the dots below the
            // content.
            outRect.Bottom = mIndicatorHeight;
        }
    }
}
