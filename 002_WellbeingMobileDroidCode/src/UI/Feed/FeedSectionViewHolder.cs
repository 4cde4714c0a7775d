/*
 * Header row for a sectioned feed list: it finds its header label once, and SetHeader writes the
 * section title into it.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Droid.Code.Common.UI.MvvmList;

namespace WellbeingMobile.Droid.Code.UI.Feed
{
    public class FeedSectionViewHolder : RecyclerView.ViewHolder, IMvvmListSectionViewHolderHeader
    {
        public FeedSectionViewHolder(View anItemView) : base(anItemView)
        {
            _lblHeader = anItemView.FindViewById<TextView>(Resource.Id.lbl_header);
        }

        /// <summary>
        /// Called on each bind, replacing the previous text.
        /// </summary>
        public void SetHeader(string header)
        {
            _lblHeader.Text = header;
        }

        private TextView _lblHeader;
    }
}
