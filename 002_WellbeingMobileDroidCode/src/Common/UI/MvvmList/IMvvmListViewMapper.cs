using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Droid.Code.Common.UI.MvvmList
{
    /// <summary>
    /// Registry linking view-model types to row layouts and view holders, used to build the
    /// recycler rows.
    /// </summary>
    public interface IMvvmListViewMapper
    {
        #region Mapping

        /// <summary>
        /// Maps a view model type to a view resource. This must be added to for any
        /// types of list items being rendered.
        /// </summary>
        /// <param name="aResouceId"></param>
        /// <typeparam name="TViewModel"></typeparam>
        /// <typeparam name="TViewHolder"></typeparam>
        void AddViewMapping<TViewModel, TViewHolder>(int aResouceId) where TViewModel : IBaseViewModel
            where TViewHolder : RecyclerView.ViewHolder, IMvvmListViewHolder;

        /// <summary>
        /// Registers the single layout and holder type used for every section header.
        /// </summary>
        void AddSectionViewMapping<TViewHolder>(int aResouceId) where TViewHolder : RecyclerView.ViewHolder, IMvvmListSectionViewHolderHeader;

        /// <summary>
        /// Gets the view ID for the particular view model.
        /// </summary>
        /// <param name="aType"></param>
        /// <returns></returns>
        int GetIdForType(Type aType);

        #endregion

        #region Resolving

        /// <summary>
        /// Resolve a view model to a viewholder.
        /// </summary>
        /// <returns></returns>
        RecyclerView.ViewHolder ResolveForId(int aTypeID, ViewGroup aParent);
        /// <summary>
        /// Builds a header holder from the layout registered with AddSectionViewMapping.
        /// </summary>
        RecyclerView.ViewHolder ResolveSectionHeader(ViewGroup aParent);

        #endregion
    }
}
