/*
 * Lists the languages from a code-to-name dictionary and marks the row whose code equals the view
 * model's SelectedLanguageCode. Tapping a row runs SelectLanguageCommand with that row's code.
 * Keys and names are split once, in the constructor, into two index-aligned lists. A Dictionary
 * enumerates Keys and Values in the same order, so index i pairs a code with its name. The adapter
 * does not track selection itself: the owner must call NotifyDataSetChanged when the selected code
 * changes for the checkmark to move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using FFImageLoading;
using WellbeingMobile.Core.Extensions;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels.MyAppliances;
using WellbeingMobile.Droid.Extensions;
using ViewExtensions = WellbeingMobile.Droid.Code.Common.Helpers.ViewExtensions;

namespace WellbeingMobile.Droid.Code.UI.MyAppliances
{
    public class LanguageListAdapter : RecyclerView.Adapter
    {
        private readonly List<string> _languageKeys;
        private readonly List<string> _languageValues;
        private readonly IMyApplianceSelectLanguageViewModel _viewModel;

        /// <summary>
        /// The dictionary is copied into lists, so later changes to it are not seen; new languages
        /// need a new adapter.
        /// </summary>
        public LanguageListAdapter(Dictionary<string, string> languages, IMyApplianceSelectLanguageViewModel viewModel)
        {
            _languageKeys = languages.Keys.ToList();
            _languageValues = languages.Values.ToList();
            _viewModel = viewModel;
        }

        public override int ItemCount => _languageKeys.Count;

        /// <summary>
        /// Create an object to hold the View
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.listitem_notifications_receiver_devices, parent, false);

            var viewHolder = new LanguageViewHolder(itemView);
            return viewHolder;
        }

        /// <summary>
        /// Update the View holder with the right into
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewholder = holder as LanguageViewHolder;
            viewholder.Language.Text = _languageValues[position];
            // Only the row whose key matches SelectedLanguageCode shows the image; when no key
            // matches, no row is marked.
            viewholder.ImageSelected.Visibility = _languageKeys[position] == _viewModel.SelectedLanguageCode
                ? ViewStates.Visible
                : ViewStates.Gone;
            // The handler from the previous bind is removed before a new one is added, so a tap
            // executes the command once, with the position captured by the latest bind.
            if (viewholder.ClickHandler != null)
                viewholder.Root.Click -= viewholder.ClickHandler;
            viewholder.ClickHandler = (object sender, EventArgs e) =>
            {
                _viewModel.SelectLanguageCommand.Execute(_languageKeys[position]);
            };
            viewholder.Root.Click += viewholder.ClickHandler;
        }
    }

    internal class LanguageViewHolder : RecyclerView.ViewHolder
    {
        public View Root { get; set; }
        public TextView Language { get; set; }
        public ImageView ImageSelected { get; set; }
        /// <summary>
        /// Kept so that OnBindViewHolder can unsubscribe the handler it added on the previous bind
        /// of this holder.
        /// </summary>
        public EventHandler ClickHandler { get; set; }

        public LanguageViewHolder(View itemView) : base(itemView)
        {
            Root = itemView.FindViewById<View>(Resource.Id.rootContainer);
            Language = itemView.FindViewById<TextView>(Resource.Id.tvLanguage);
            ImageSelected = itemView.FindViewById<ImageView>(Resource.Id.imgSelected);
        }
    }
}
