/*
 * Shows several titled sections of view-model items in one RecyclerView by flattening them into a
 * single row list of headers and items. The Items setter builds that list, takes each header's
 * localized text from ILanguageService, and replaces the rows in one step. Header rows use a fixed
 * view type and a header holder from the mapper. Item rows are typed, created, bound and selected
 * as in the plain list adapter, and Initialize is also called on the holder.
 */
using System.Collections.Specialized;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Common.UI;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using MvvmMobile.Core.Mvvm;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Helpers;

namespace WellbeingMobile.Droid.Code.Common.UI.MvvmList
{
	public class MvvmListAdapterWithSections : RecyclerView.Adapter, IMvvmListAdapterWithSections
	{
		/// <summary>
		/// One row. A header uses only HeaderTitle, and an item uses only MvvmListItem.
		/// </summary>
		public struct ListItem
		{
			public bool IsHeader { get; set; }
			public string HeaderTitle { get; set; }
			public MvvmListItem MvvmListItem { get; set; }
		}

		/// <summary>
		/// Mapper ids are list indexes starting at 0, so -1 marks header rows.
		/// </summary>
		private const int HeaderViewType = -1;

		private readonly IMvvmListViewMapper _viewMapper;

		private readonly Dictionary<RecyclerView.ViewHolder, EventHandler> _clickHandlers = new Dictionary<RecyclerView.ViewHolder, EventHandler>();

		private List<ListItem> _allItems;

		private List<ListItem> AllItems
		{
			get => _allItems;
			set
			{
				_allItems = value;
				NotifyDataSetChanged();
			}
		}

		/// <summary>
		/// Each entry adds a header row followed by its items, so {0: (A, [x, y]), 1: (B, [z])}
		/// becomes [A, x, y, B, z] with ItemCount 5. Rows follow the Dictionary's enumeration
		/// order, not key order. The lists are read only once here, so later changes to them show
		/// only after Items is set again.
		/// </summary>
		public Dictionary<int, (StringKey, IMvvmList)> Items
		{
			set
			{
				List<ListItem> allItems = new List<ListItem>();
				// The language service is resolved again on each assignment through the MVVM
				// resolver.
				ILanguageService languageService = MvvmMobile.Core.Mvvm.Api.Resolver.Resolve<ILanguageService>();

				foreach (var key in value.Keys)
				{
					(StringKey, IMvvmList) tuple = value[key];
					allItems.Add(new ListItem()
					{
						IsHeader = true,
						HeaderTitle = languageService.GetResourceString(tuple.Item1)
					});

					foreach (var item in tuple.Item2)
					{
						allItems.Add(new ListItem()
						{
							MvvmListItem = item
						});
					}
				}

				AllItems = allItems;
			}
		}

		public override int ItemCount
		{
			get => AllItems?.Count ?? 0;
		}

		public Action<MvvmListItem> RowSelectedListener { get; set; }
		public Func<MvvmListItem, bool> CanSelectRowListener { get; set; }

		#region Constructor

		public MvvmListAdapterWithSections(IMvvmListViewMapper aViewMapper)
		{
			_viewMapper = aViewMapper;
		}

		#endregion

		public override int GetItemViewType(int position)
		{
			if (AllItems[position].IsHeader)
			{
				return HeaderViewType;
			}

			return _viewMapper.GetIdForType(AllItems[position].MvvmListItem.ViewModelType);
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			if (viewType == HeaderViewType)
			{
				var headerViewHolder = _viewMapper.ResolveSectionHeader(parent);
				return headerViewHolder;
			}

			var viewHolder = _viewMapper.ResolveForId(viewType, parent);
			return viewHolder;
		}

		//Called at binding time
		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var currentItem = AllItems[position];

			// Header rows get only their title, with no view model and no click handler.
			if (currentItem.IsHeader)
			{
				var viewHolderHeader = holder as IMvvmListSectionViewHolderHeader;
				viewHolderHeader.SetHeader(currentItem.HeaderTitle);
				return;
			}

			var viewHolder = holder as IMvvmListViewHolder;


			viewHolder.ViewHolderPosition = position;
			viewHolder.ViewModel = currentItem.MvvmListItem.ViewModel;
			viewHolder.ViewModel.OnActivated();

			if (currentItem.MvvmListItem.Guid != System.Guid.Empty && currentItem.MvvmListItem.Payload != null)
			{
				viewHolder.ViewModel.InitWithPayload(currentItem.MvvmListItem.Guid);
			}

			// Initialize runs after OnActivated and any payload setup, so the holder sees a
			// prepared view model.
			viewHolder.Initialize(viewHolder.ViewModel);

			// The handler from an earlier bind of this holder is removed before the new one is
			// added.
			if (_clickHandlers.TryGetValue(holder, out EventHandler oldHandler))
			{
				holder.ItemView.Click -= oldHandler;
			}
			// The lambda captures this bind's row, so the handler is replaced on every rebind.
			EventHandler clickHandler = async (sender, e) => await ItemSelected(currentItem.MvvmListItem, viewHolder);
			_clickHandlers[holder] = clickHandler;
			holder.ItemView.Click += clickHandler;
		}

		private async Task ItemSelected(MvvmListItem currentItem, IMvvmListViewHolder viewHolder)
		{
			// Same rule as the plain adapter: no listener or a true result allows the selection.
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
			NotifyDataSetChanged();
		}
	}
}
