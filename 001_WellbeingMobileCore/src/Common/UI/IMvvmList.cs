/*
 * Observable list of view-model items. Add returns a Guid id, and AddOrUpdate finds an existing
 * entry with a predicate. Removal works by id or by predicate.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using MvvmMobile.Core.ViewModel;

namespace WellbeingMobile.Core.Common.UI
{
    public interface IMvvmList : IEnumerable<MvvmListItem>
    {
        event NotifyCollectionChangedEventHandler CollectionChanged;

        MvvmListItem this[int i] { get; }

        int Count { get; }

        Guid Add<TViewModel>(TViewModel viewModel, IPayload aPayload = null) where TViewModel : class, IBaseViewModel;

        /// <summary>
        /// The comparison predicate tests payloads, not view models.
        /// </summary>
        Guid AddOrUpdate<TViewModel>(TViewModel viewModel, IPayload aPayload, Predicate<IPayload> aComparisonFunction) where TViewModel : class, IBaseViewModel;

        void Clear();

        bool Remove(Guid anId);

        bool Remove(Predicate<IPayload> aComparisonFunction);
    }
}
