/*
 * A base view holder that adds tap feedback: the item shrinks to 96 % in 100 ms, then its end
 * action scales it back over another 100 ms.
 */
using System.Threading.Tasks;
using Android.Views;
using WellbeingMobile.Droid.Code.Common.UI.Listeners;
using AndroidX.RecyclerView.Widget;

namespace WellbeingMobile.Droid.Code.Common.UI
{
    public class WellbeingRecyclerViewHolderBase : RecyclerView.ViewHolder
    {
        public WellbeingRecyclerViewHolderBase(View itemView) : base(itemView)
        {
        }

        protected async Task ShowSelectionAnimation()
        {
            ItemView.Animate().ScaleX(0.96f).ScaleY(0.96f).SetDuration(100).WithEndAction(new WellbeingRunnable(() =>
            {
                ResetSelectionAnimation();
            }));

            // The 210 ms wait covers both 100 ms phases plus a small margin, so callers can await
            // the animation before acting.
            await Task.Delay(210);
        }

        protected void ResetSelectionAnimation()
        {
            ItemView.Animate().ScaleX(1f).ScaleY(1f).SetDuration(100);
        }
    }
}
