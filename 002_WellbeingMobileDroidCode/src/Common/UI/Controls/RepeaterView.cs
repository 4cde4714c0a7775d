/*
 * Lays out item views inside a LinearLayout through an adapter modelled on RecyclerView, without
 * recycling or scrolling: every item gets its own view holder and view. SetAdapter links the
 * adapter back to the view through a weak reference and triggers a full rebuild.
 * NotifyDataSetChanged recreates all holders, and NotifyItemChanged rebinds one existing holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Debug = System.Diagnostics.Debug;

namespace WellbeingMobile.Droid.Code.Common.UI.Controls
{
    public sealed class RepeaterView : LinearLayout
    {
        #region Variables

        private Adapter                 _adapter;

        #endregion

        #region Constructors

        public RepeaterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RepeaterView(Context context) : base(context)
        {
        }

        public RepeaterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public RepeaterView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        #endregion

        /// <summary>
        /// A null adapter is ignored, leaving any current adapter and its views in place.
        /// </summary>
        public void SetAdapter(Adapter adapter)
        {
            if (adapter == null)
            {
                return;
            }

            _adapter = adapter;
            _adapter?.SetParentView(this);
            _adapter?.NotifyDataSetChanged();
        }

        #region Nested types

        public abstract class Adapter
        {
            #region Variables

            /// <summary>
            /// Weak so the adapter does not keep the view alive; once the view is collected,
            /// notifications do nothing.
            /// </summary>
            private WeakReference<RepeaterView>     _view;

            private List<ViewHolder>                _viewHolders;

            #endregion

            #region Constructors

            public Adapter()
            {
                _viewHolders = new List<ViewHolder>();

            }

            #endregion

            #region Properties

            /// <summary>
            /// Stays 0 unless overridden, in which case a rebuild creates nothing.
            /// </summary>
            protected virtual int ItemCount { get; }

            #endregion

            public void NotifyDataSetChanged()
            {
                if (_view == null)
                {
                    return;
                }

                if (!_view.TryGetTarget(out var view))
                {
                    return;
                }

                // Each call drops the old holders and all child views, then creates, binds and
                // adds one holder per position in order, so a holder's index equals its position.
                lock (_viewHolders)
                {
                    _viewHolders = new List<ViewHolder>();

                    view.RemoveAllViews();

                    if (ItemCount <= 0)
                    {
                        return;
                    }

                    for (var i = 0; i < ItemCount; i++)
                    {
                        ViewHolder viewHolder = OnCreateViewHolder(view);

                        _viewHolders.Add(viewHolder);

                        OnBindViewHolder(viewHolder, i);

                        view.AddView(viewHolder.ItemView);
                    }
                }
            }

            public void NotifyItemChanged(int position)
            {
                // Only rebinds an existing holder. For position 2, both ItemCount and the holder
                // count must be at least 3, otherwise nothing happens; a higher count needs
                // NotifyDataSetChanged.
                if (_view == null || position < 0 || ItemCount < position + 1 || _viewHolders.Count < position + 1)
                {
                    return;
                }

                ViewHolder viewHolder = _viewHolders[position];

                if (viewHolder == null)
                {
                    return;
                }

                OnBindViewHolder(viewHolder, position);
            }

            public void SetParentView(RepeaterView view)
            {
                _view = new WeakReference<RepeaterView>(view);
            }

            /// <summary>
            /// Called once per position on each full rebuild with the RepeaterView as parent; the
            /// returned ItemView is added to it after binding.
            /// </summary>
            protected abstract ViewHolder OnCreateViewHolder(ViewGroup parent);

            protected abstract void OnBindViewHolder(ViewHolder holder, int position);
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            public View ItemView { get; }

            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }
        }

        #endregion
    }
}
