/*
 * Records which RecyclerView holder type and layout go with each view-model type, plus one holder
 * and layout for section headers, and builds holders from those records. A mapping's position in
 * the list is its view-type id, so ids run 0, 1, 2 in registration order. GetIdForType finds that
 * id, and ResolveForId inflates the layout and invokes the holder's constructor that takes a View.
 */
using AndroidX.RecyclerView.Widget;
using MvvmMobile.Core.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Views;

namespace WellbeingMobile.Droid.Code.Common.UI.MvvmList
{
	public class MvvmListViewMapper : IMvvmListViewMapper
	{
		private struct MappingData
		{
			public Type ViewHolderType { get; set; }
			public Type ViewModelType { get; set; }
			public int ResourceId { get; set; } // This is the ViewHolder.ItemView
		}

		private struct SectionData
		{
			public Type ViewHolderType { get; set; }
			public int ResourceId { get; set; } // This is the ViewHolder.ItemView
		}

		private List<MappingData> _mappingData;
		private SectionData _sectionData;

		public void AddViewMapping<TViewModel, TViewHolder>(int aResouceId)
			where TViewModel : IBaseViewModel
			where TViewHolder : RecyclerView.ViewHolder, IMvvmListViewHolder
		{
			var viewModelType = typeof(TViewModel);
			var viewHolderType = typeof(TViewHolder);

			if (_mappingData == null)
			{
				_mappingData = new List<MappingData>();
			}

			// A view-model type may be mapped only once, and a repeat throws.
			if (GetIdForType(viewModelType) >= 0)
			{
				throw new ArgumentException(
					$"The viewmodel '{viewModelType}' does already exist in view mapper!");
			}

			var data = new MappingData
			{
				ViewModelType = viewModelType,
				ViewHolderType = viewHolderType,
				ResourceId = aResouceId
			};

			// Appended to the list. After mapping A and then B, GetIdForType(B) is 1 and
			// ResolveForId(1) builds B's holder.
			_mappingData.Add(data);
		}

		public int GetIdForType(Type aViewModelType)
		{
			// Returns -1 when the type is not mapped.
			var index = _mappingData.FindIndex(x => x.ViewModelType == aViewModelType);
			return index;
		}

		public RecyclerView.ViewHolder ResolveForId(int aTypeID, ViewGroup aParent)
		{
			if (aTypeID < 0 || aTypeID >= _mappingData.Count)
			{
				throw new ArgumentException($"No ViewHolder with index {aTypeID}");
			}

			MappingData mappingData = _mappingData[aTypeID];

			// Inflated with attachToRoot false, since RecyclerView attaches the row itself.
			var view = Android.Views.LayoutInflater.From(aParent.Context).Inflate(mappingData.ResourceId, aParent, false);
			// The holder type needs a public constructor taking one View, which is found here by
			// reflection.
			var viewHolderConstructor = mappingData.ViewHolderType.GetConstructor(new[] { typeof(View) });
			var viewHolder = (RecyclerView.ViewHolder)viewHolderConstructor.Invoke(new object[] { view });

			return viewHolder;
		}

		public void AddSectionViewMapping<TViewHolder>(int aResouceId)
			where TViewHolder : RecyclerView.ViewHolder, IMvvmListSectionViewHolderHeader
		{
			// Only one header mapping is kept, and calling again replaces it. ResolveSectionHeader
			// needs it set first.
			_sectionData = new SectionData()
			{
				ViewHolderType = typeof(TViewHolder),
				ResourceId = aResouceId
			};
		}

		public RecyclerView.ViewHolder ResolveSectionHeader(ViewGroup aParent)
		{
			var view = Android.Views.LayoutInflater.From(aParent.Context).Inflate(_sectionData.ResourceId, aParent, false);
			var viewHolderConstructor = _sectionData.ViewHolderType.GetConstructor(new[] { typeof(View) });
			var viewHolder = (RecyclerView.ViewHolder)viewHolderConstructor.Invoke(new object[] { view });
			return viewHolder;
		}

	}
}
