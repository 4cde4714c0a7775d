/*
 * Shows product information as label and value rows and lets the user copy a value through a
 * long-press context menu. The adapter splits a StringKey-to-text dictionary into index-aligned
 * lists. Each key is localised through the language service when its row is bound, while the value
 * is shown as given. Each holder registers itself as its row's context-menu listener and adds one
 * copy entry. Clicking that entry puts the row's current Body text on the system clipboard.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Com.Airbnb.Lottie.Utils;
using FFImageLoading;
using FFImageLoading.Cache;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;

namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    public class ProductInfoListAdapter : RecyclerView.Adapter
    {
        private readonly List<StringKey> _titles;
        private readonly List<string> _bodies;
        private readonly ILanguageService _languageService;

        public ProductInfoListAdapter(Dictionary<StringKey, string> entries, ILanguageService languageService)
        {
            // Keys and Values of one Dictionary enumerate in matching order, so _titles[i] labels
            // _bodies[i].
            _titles = entries.Keys.ToList();
            _bodies = entries.Values.ToList();
            _languageService = languageService;
        }

        public override int ItemCount => _titles.Count;

        /// <summary>
        /// Create an object to hold the View
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.listitem_myappliances_information, parent, false);

            var viewHolder = new SimpleItemViewHolder(itemView);
            return viewHolder;
        }

        /// <summary>
        /// Update the View holder with the right into
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewholder = holder as SimpleItemViewHolder;
            // Titles are localised at bind time, so rows bound after a language change use the new
            // strings.
            viewholder.Title.Text = _languageService.GetResourceString(_titles[position]);
            viewholder.Body.Text = _bodies[position];
        }
    }

    internal class SimpleItemViewHolder : RecyclerView.ViewHolder, View.IOnCreateContextMenuListener, IMenuItemOnMenuItemClickListener
    {
        public TextView Title { get; set; }
        public TextView Body { get; set; }

        public SimpleItemViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.tvLabel);
            Body = itemView.FindViewById<TextView>(Resource.Id.tvValue);
            itemView.SetOnCreateContextMenuListener(this);
        }

        /// <summary>
        /// Runs on each long press and builds a menu with a single localised copy entry, whose
        /// click comes back to this holder.
        /// </summary>
        public void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            var languageService = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<ILanguageService>();
            menu.Add(languageService.GetResourceString(StringKey.CopyInfoButton)).SetOnMenuItemClickListener(this);
        }

        /// <summary>
        /// Returns false when the clipboard service is unavailable, leaving the click unhandled;
        /// true marks it as consumed.
        /// </summary>
        public bool OnMenuItemClick(IMenuItem item)
        {
            var clipboard = Application.Context.GetSystemService(Context.ClipboardService) as ClipboardManager;
            if (clipboard == null)
            {
                return false;
            }
            // The body text is both the clip label and its content. It is read at click time, so
            // it is the value of the row bound now.
            clipboard.PrimaryClip = ClipData.NewPlainText(this.Body.Text, this.Body.Text);
            return true;
        }
    }
}
