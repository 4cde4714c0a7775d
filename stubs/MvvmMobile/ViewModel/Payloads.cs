// Stands in for MvvmMobile's payload contracts and its in-memory payload store.
using System;
using System.Collections.Concurrent;

namespace MvvmMobile.Core.ViewModel
{
    /// <summary>
    /// Marks an object that can be handed to a view model through navigation.
    /// </summary>
    public interface IPayload
    {
    }

    public interface IPayloads
    {
        void Add(Guid id, IPayload payload);

        /// <summary>
        /// A missing id is ignored.
        /// </summary>
        void Remove(Guid id);

        /// <summary>
        /// Null (default) when nothing of type T is stored under the id.
        /// </summary>
        T Get<T>(Guid id);
    }

    public class Payloads : IPayloads
    {
        private readonly ConcurrentDictionary<Guid, IPayload> _payloads = new ConcurrentDictionary<Guid, IPayload>();

        public void Add(Guid id, IPayload payload)
        {
            _payloads[id] = payload;
        }

        public void Remove(Guid id)
        {
            _payloads.TryRemove(id, out _);
        }

        public T Get<T>(Guid id)
        {
            return _payloads.TryGetValue(id, out var payload) && payload is T value ? value : default;
        }
    }
}
