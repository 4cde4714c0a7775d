/*
 * Binds an observable list of view-model items to a RecyclerView. GetItemViewType turns an item's
 * view-model type into a mapper id, and OnCreateViewHolder builds the holder for that id. Binding
 * hands the item's view model to the holder and activates it, and recycling pauses it. A row click
 * goes through ItemSelected, which consults CanSelectRowListener before selecting and calling
 * RowSelectedListener. Any change to the list redraws the whole RecyclerView.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Common.UI;
using System;
using System.Threading.Tasks;
using WellbeingMobile.Core.Services;
using MvvmMobile.Core.Mvvm;

namespace WellbeingMobile.Droid.Code.Common.UI.MvvmList
{
	public class MvvmListAdapter : RecyclerView.Adapter, IMvvmListAdapter
	{
		private readonly IMvvmListViewMapper _viewMapper;
		private IMvvmList _mvvmList;
		/// <summary>
		/// Keeps one click handler per holder, so a rebind can remove the handler that still points
		/// to the previous item.
		/// </summary>
		private readonly Dictionary<RecyclerView.ViewHolder, EventHandler> _clickHandlers = new Dictionary<RecyclerView.ViewHolder, EventHandler>();

		public IMvvmList List
		{
			get => _mvvmList;
			set
			{
				if (_mvvmList != null)
				{
					_mvvmList.CollectionChanged -= HandleListChanges;
				}

				_mvvmList = value;
				// Removing before adding keeps a single subscription when the same list is
				// assigned again.
				_mvvmList.CollectionChanged -= HandleListChanges;
				_mvvmList.CollectionChanged += HandleListChanges;
				NotifyDataSetChanged();
			}
		}

		public override int ItemCount
		{
			get => _mvvmList?.Count ?? 0;
		}

		public Action<MvvmListItem> RowSelectedListener { get; set; }
		public Func<MvvmListItem, bool> CanSelectRowListener { get; set; }

		#region Constructor

		public MvvmListAdapter(IMvvmListViewMapper aViewMapper)
		{
			_viewMapper = aViewMapper;
		}

		#endregion

		public override int GetItemViewType(int position)
		{
			return _viewMapper.GetIdForType(_mvvmList[position].ViewModelType);
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var viewHolder = _viewMapper.ResolveForId(viewType, parent);
			return viewHolder;
		}

		//Called at binding time
		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var viewHolder = holder as IMvvmListViewHolder;
			var currentItem = _mvvmList[position];

			viewHolder.ViewHolderPosition = position;
			viewHolder.ViewModel = currentItem.ViewModel;
			viewHolder.ViewModel.OnActivated();

			// InitWithPayload receives the item's Guid, and only when the Guid is set and a
			// payload exists.
			if (currentItem.Guid != System.Guid.Empty && currentItem.Payload != null)
			{
				viewHolder.ViewModel.InitWithPayload(currentItem.Guid);
			}

			// The handler from the previous bind is replaced, so a recycled row view keeps one handler
			// and a click selects only the current item.
			if (_clickHandlers.TryGetValue(holder, out var previousHandler))
			{
				holder.ItemView.Click -= previousHandler;
			}
			// The lambda captures this bind's item, which is why it is swapped on every rebind.
			EventHandler clickHandler = async (sender, e) => await ItemSelected(currentItem, viewHolder);
			_clickHandlers[holder] = clickHandler;
			holder.ItemView.Click += clickHandler;
		}

		private async Task ItemSelected(MvvmListItem currentItem, IMvvmListViewHolder viewHolder)
		{
			// A missing CanSelectRowListener counts as selectable. Only an explicit false blocks
			// the selection.
			bool? result = CanSelectRowListener?.Invoke(currentItem);
			if (result == null || (bool)result == true)
			{
				await viewHolder?.SetSelected();
				RowSelectedListener?.Invoke(currentItem);
			}
		}

		public override void OnViewRecycled(Java.Lang.Object holder)
		{
			var viewHolder = holder as IMvvmListViewHolder;
			if (viewHolder != null)
			{
				viewHolder.ViewModel?.OnPaused();
			}
		}

		private void HandleListChanges(object aSender, NotifyCollectionChangedEventArgs anArg)
		{
			// Every change kind, even a single insert, redraws all rows.
			NotifyDataSetChanged();
		}
	}
}
