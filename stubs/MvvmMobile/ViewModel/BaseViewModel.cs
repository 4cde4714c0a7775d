// Stands in for MvvmMobile's view-model contract and base class.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;

namespace MvvmMobile.Core.ViewModel
{
    public interface IBaseViewModel : INotifyPropertyChanged
    {
        void OnLoaded();

        void OnActivated();

        void OnPaused();

        void InitWithPayload(Guid payloadId);
    }

    public class BaseViewModel : IBaseViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set by the navigation when the caller navigated here with a callback; NavigateBack(IPayload)
        /// answers through it.
        /// </summary>
        public Action<Guid> CallbackAction { get; set; }

        public virtual void OnLoaded()
        {
        }

        public virtual void OnActivated()
        {
        }

        public virtual void OnPaused()
        {
        }

        public virtual void InitWithPayload(Guid payloadId)
        {
        }

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected T LoadPayload<T>(Guid payloadId) where T : class
        {
            return Resolver.Resolve<IPayloads>()?.Get<T>(payloadId);
        }

        protected void NavigateBack()
        {
            Resolver.Resolve<INavigation>()?.NavigateBack();
        }

        /// <summary>
        /// Stores the payload under a new id, goes back, then hands the id to the caller's callback.
        /// </summary>
        protected void NavigateBack(IPayload payload)
        {
            var payloadId = Guid.NewGuid();
            Resolver.Resolve<IPayloads>()?.Add(payloadId, payload);

            Resolver.Resolve<INavigation>()?.NavigateBack();

            CallbackAction?.Invoke(payloadId);
        }
    }
}
