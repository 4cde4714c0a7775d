/*
 * Keeps an observable, ordered list of view models, each tagged with a new Guid. Any payload
 * attached to an item is mirrored in the resolver's IPayloads store under that same Guid. Add
 * loads the view model before inserting it. AddOrUpdate replaces the payload of the first item
 * whose payload matches a predicate, or adds a new item when none matches. Both Remove overloads
 * drop the first matching item and its stored payload. CollectionChanged subscribers attach
 * directly to the inner collection, so they see every change.
 */
using MvvmMobile.Core;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm;
using MvvmMobile.Core.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace WellbeingMobile.Core.Common.UI
{
    public class MvvmListItem
    {
        public Guid Guid { get; set; }
        public IPayload Payload { get; set; }
        public Type ViewModelType { get; set; }
        public IBaseViewModel ViewModel { get; set; }
    }

    public class MvvmList : IMvvmList
    {
        private readonly IResolver _resolver;
        private readonly ObservableCollection<MvvmListItem> _list;

        public MvvmList()
        {
            _resolver = MvvmMobile.Core.Mvvm.Api.Resolver.Current;
            _list = new ObservableCollection<MvvmListItem>();
        }

        public MvvmList(IResolver resolver)
        {
            _resolver = resolver;
            _list = new ObservableCollection<MvvmListItem>();
        }

        /// <inheritdoc/>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                _list.CollectionChanged += value;
            }

            remove
            {
                _list.CollectionChanged -= value;
            }
        }

        /// <inheritdoc/>
        public MvvmListItem this[int i]
        {
            get
            {
                return _list[i];
            }
        }

        /// <inheritdoc/>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <inheritdoc/>
        public Guid Add<TViewModel>(TViewModel viewModel, IPayload aPayload = null) where TViewModel : class, IBaseViewModel
        {
            // Payloads are registered only when one is given, so items added without one have no
            // IPayloads entry.
            var guid = Guid.NewGuid();
            if (aPayload != null)
            {
                IPayloads payloads = _resolver.Resolve<IPayloads>();
                payloads.Add(guid, aPayload);
            }
            var item = new MvvmListItem()
            {
                Guid = guid,
                Payload = aPayload,
                ViewModelType = typeof(TViewModel),
                ViewModel = (IBaseViewModel)viewModel
            };
            // OnLoaded runs before insertion, so it has already run when CollectionChanged
            // subscribers see the item.
            item.ViewModel.OnLoaded();

            _list.Add(item);
            return guid;
        }

        /// <inheritdoc/>
        public Guid AddOrUpdate<TViewModel>(TViewModel viewModel, IPayload aPayload, Predicate<IPayload> aComparisonFunction) where TViewModel : class, IBaseViewModel
        {
            var payloads = _resolver.Resolve<IPayloads>();
            for (int i = 0; i < _list.Count; i++)
            {
                var payload = _list[i].Payload;
                // The predicate receives each payload in list order and may get null for items
                // added without one.
                if (aComparisonFunction(payload))
                {
                    var item = _list[i];
                    item.Payload = aPayload;
                    // Assigning the item back to its index raises a Replace notification, so bound
                    // views refresh that row.
                    _list[i] = item;

                    // The payload is swapped under the item's existing Guid, so the returned Guid
                    // matches the one given when the item was added.
                    payloads.Remove(item.Guid);
                    payloads.Add(item.Guid, aPayload);

                    // An existing view model is kept; the passed one is used only when the slot is
                    // empty.
                    if (item.ViewModel == null)
                    {
                        item.ViewModel = (IBaseViewModel)viewModel;
                    }
                    return item.Guid;
                }
            }
            return Add<TViewModel>(viewModel, aPayload);
        }

        /// <inheritdoc/>
        public bool Remove(Guid anId)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].Guid.Equals(anId))
                {
                    _list.RemoveAt(i);
                    _resolver.Resolve<IPayloads>().Remove(anId);
                    return true;
                }
            }
            return false;
        }

        /// <inheritdoc/>
        public bool Remove(Predicate<IPayload> aComparisonFunction)
        {
            var payloads = _resolver.Resolve<IPayloads>();
            for (int i = 0; i < _list.Count; i++)
            {
                var payload = _list[i].Payload;
                if (aComparisonFunction(payload))
                {
                    payloads.Remove(_list[i].Guid);
                    _list.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <inheritdoc/>
        public void Clear()
        {
            // This empties only the list; entries already registered in IPayloads are left in
            // place.
            _list.Clear();
        }

        /// <inheritdoc/>
        public IEnumerator<MvvmListItem> GetEnumerator() => _list.Take(Count).GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
