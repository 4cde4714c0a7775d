/*
 * Builds a single-column FAQ list in which category header rows sit between question rows, and
 * lets the user expand one question at a time and post comments. The fragment creates the adapter
 * in OnCreate with the view model's like and comment commands. It attaches the adapter to the
 * RecyclerView once the view exists, and rebuilds the flat row list whenever the view model's Item
 * changes. FaqItem is the row model for both view types: IsHeaderItem picks the layout,
 * SectionHeader fills header rows and FaqQuestion fills question rows. The Expanded and
 * CommentExpanded flags live on the FaqQuestion objects, so the adapter toggles them and then asks
 * for a rebind.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models.Cloud.FAQ;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.FAQ;
using WellbeingMobile.Droid.Code.Common.Helpers;
using WellbeingMobile.Droid.Code.Common.UI;
using Object = Java.Lang.Object;

namespace WellbeingMobile.Droid.Code.UI.FAQ.FaqQA
{
    public class FaqListFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IFaqListViewModel>
    {
        #region Private Fields
        RecyclerView _rclFaq;
        /// <summary>
        /// Created in OnCreate, before any view exists, so RefreshList always has an adapter to
        /// push rows into, even if Item changes before the RecyclerView is set up.
        /// </summary>
        FaqListAdapter _adapter;
        #endregion

        #region Life Cycle
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The commands are read once here, and the adapter keeps these references for its
            // whole life.
            _adapter = new FaqListAdapter(ViewModel.LikeQuestionCommand, ViewModel.CommentQuestionCommand);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_fqa_qa_list, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetUpUI();
        }
        #endregion

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case nameof(ViewModel.Item):
                    // The screen title follows the loaded FAQ's name, and the list is then
                    // flattened again from scratch.
                    InitCommonUIElements(ViewModel.Item.Name, 0);
                    RefreshList();
                    break;
            }
        }

        #region Methods
        void SetUpUI()
        {
            // SetUpUI runs from OnViewCreated, after the layout is inflated, so View is available
            // here.
            _rclFaq = View.FindViewById<RecyclerView>(Resource.Id.rcl_generic);
            _rclFaq.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
            _rclFaq.SetAdapter(_adapter);
        }

        void RefreshList()
        {
            // Flattens categories into one list: each category adds a header row followed by one
            // row per question. For example, two categories with 2 and 1 questions give five rows:
            // H, Q, Q, H, Q.
            var faqItems = new List<FaqItem>();
            foreach (var faq in ViewModel.Item.Categories)
            {
                var header = new FaqItem
                {
                    IsHeaderItem = true,
                    SectionHeader = faq.Name
                };
                faqItems.Add(header);
                foreach (var question in faq.Questions)
                {
                    var item = new FaqItem
                    {
                        FaqQuestion = question,
                        IsHeaderItem = false
                    };
                    faqItems.Add(item);
                }
            }

            // Only the row wrappers are new. Expanded and CommentExpanded live on the FaqQuestion
            // objects, so they carry over whenever the same question instances are reused.
            _adapter?.Update(faqItems);
        }
        #endregion
    }

    /// <summary>
    /// Adapter over the flattened FaqItem rows. It chooses the layout for each row and wires
    /// question-row interactions once per created holder.
    /// </summary>
    public class FaqListAdapter : RecyclerView.Adapter
    {
        #region Private Fields
        /// <summary>
        /// View type codes returned by GetItemViewType and tested in OnCreateViewHolder.
        /// </summary>
        const int ViewTypeHeader = 0;
        const int ViewTypeItem = 1;
        /// <summary>
        /// Replaced as a whole by Update. Never null, since both the constructor and Update fall
        /// back to an empty list.
        /// </summary>
        List<FaqItem> _items;
        MvvmMobile.Core.Common.RelayCommandAsync<Core.Models.Cloud.FAQ.FaqQuestion> _likeCommand;
        MvvmMobile.Core.Common.RelayCommandAsync<(Core.Models.Cloud.FAQ.FaqQuestion faQuestion, string userName)> _commentCommand;
        #endregion

        #region Constructors
        public FaqListAdapter(MvvmMobile.Core.Common.RelayCommandAsync<Core.Models.Cloud.FAQ.FaqQuestion> likeCommand,
                              MvvmMobile.Core.Common.RelayCommandAsync<(Core.Models.Cloud.FAQ.FaqQuestion faQuestion, string userName)> commentCommand)
        {
            _items = new List<FaqItem>();
            _likeCommand = likeCommand;
            _commentCommand = commentCommand;
        }
        #endregion

        #region RecyclerView.Adapter
        public override int ItemCount => _items.Count;

        public override int GetItemViewType(int position)
        {
            var item = _items[position];
            if (item.IsHeaderItem)
            {
                return ViewTypeHeader;
            }
            return ViewTypeItem;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView;
            if (viewType == ViewTypeHeader)
            {
                itemView =
                    LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vh_header_category, parent, false);
                return new FaqSectionHeaderViewHolder(itemView);
            }
            itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vh_faq_question, parent, false);
            var itemHolder = new FaqQuestionViewHolder(itemView);
            // Handlers are attached here once per holder and read itemHolder.Item at click time,
            // so a recycled holder acts on whichever row it is currently bound to.
            itemHolder.LayoutQuestion.Click += (sender, e) =>
            {
                // Accordion behaviour: at most one question is expanded, which SingleOrDefault
                // relies on because it throws when more than one row matches. Header rows are
                // skipped because their FaqQuestion is null.
                var openedQuestionItem =
                    _items.SingleOrDefault(i => i.FaqQuestion != null && i.FaqQuestion.Expanded);
                if (openedQuestionItem != null)
                {
                    openedQuestionItem.FaqQuestion.Expanded = false;
                    NotifyItemChanged(_items.IndexOf(openedQuestionItem));
                }

                // Tapping the open question only collapses it. Tapping another question collapses
                // the old row and expands the new one, so both positions are rebound.
                if (itemHolder.Item != openedQuestionItem)
                {
                    itemHolder.Item.FaqQuestion.Expanded = true;
                    NotifyItemChanged(itemHolder.LayoutPosition);
                }
            };
            itemHolder.ImgComment.Click += (sender, e) =>
            {
                if (itemHolder?.Item == null) { return; }
                // NotifyItemChanged makes OnBindViewHolder run again for this position, so the row
                // is redrawn from the toggled flag.
                itemHolder.Item.FaqQuestion.CommentExpanded = !itemHolder.Item.FaqQuestion.CommentExpanded;
                NotifyItemChanged(itemHolder.LayoutPosition);
            };
            itemHolder.BtnComment.Click += async (sender, e) =>
            {
                if (itemHolder?.Item == null) { return; }

                // Blank or whitespace-only comments are ignored, and the keyboard stays open.
                if (string.IsNullOrWhiteSpace(itemHolder.TxtComment.Text))
                    return;

                itemHolder.RootView.HideKeyboard();
                // The spinner stays on the button while the awaited command runs and is removed
                // once it completes.
                itemHolder.BtnComment.ShowSpinner();
                await _commentCommand.Execute((itemHolder.Item.FaqQuestion, itemHolder.TxtComment.Text));
                itemHolder.BtnComment.HideSpinner();

                // If the question is still marked comment-expanded after the command, the comment
                // area is left as is. Otherwise the area is hidden, the comment icon and tint are
                // reset, the text box is cleared and the row is rebound.
                if (itemHolder.Item.FaqQuestion.CommentExpanded) { return; }
                itemHolder.LayoutComment.Visibility = ViewStates.Gone;
                itemHolder.ImgComment.SetImageResource(Resource.Drawable.ic_empty_message);
                Util.SetImageTint(itemHolder.ImgComment, itemHolder.ImgComment.Context, Resource.Color.colorMediumEmphasisSurface);
                itemHolder.TxtComment.Text = "";
                itemHolder.Item.FaqQuestion.CommentExpanded = false;
                NotifyItemChanged(itemHolder.LayoutPosition);
            };
            return itemHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The holder type matches the view type chosen in OnCreateViewHolder, and question
            // rows also receive the like command.
            if (holder is FaqSectionHeaderViewHolder vh1)
            {
                vh1.Update(_items[position]);
            }
            else if (holder is FaqQuestionViewHolder vh2)
            {
                vh2.Update(_items[position], _likeCommand);
            }
        }
        #endregion

        #region Methods
        public void Update(List<FaqItem> items)
        {
            // A null list is replaced by an empty one so that ItemCount and indexing stay valid.
            // The caller's list is kept by reference, not copied.
            _items = items ?? new List<FaqItem>();
            NotifyDataSetChanged();
        }
        #endregion
    }

    /// <summary>
    /// Row model for the flattened list: header rows set IsHeaderItem and SectionHeader, and
    /// question rows set FaqQuestion.
    /// </summary>
    public class FaqItem
    {
        #region Public properties
        public FaqQuestion FaqQuestion
        {
            get;
            set;
        }

        public string SectionHeader
        {
            get;
            set;
        }

        public bool IsHeaderItem
        {
            get;
            set;
        }
        #endregion
    }

    /// <summary>
    /// Holder for category header rows; it only shows the row's SectionHeader.
    /// </summary>
    public class FaqSectionHeaderViewHolder : RecyclerView.ViewHolder
    {
        #region Private Fields
        readonly TextView _lblHeader;
        #endregion

        #region Constructors
        public FaqSectionHeaderViewHolder(View itemView) : base(itemView)
        {
            _lblHeader = itemView.FindViewById<TextView>(Resource.Id.lbl_header);
        }
        #endregion

        #region Methods
        public void Update(FaqItem item)
        {
            _lblHeader.Text = item.SectionHeader;
        }
        #endregion
    }
}
