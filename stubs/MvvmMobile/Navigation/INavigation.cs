// Stands in for MvvmMobile's navigation contract.
using System;
using System.Threading.Tasks;
using MvvmMobile.Core.ViewModel;

namespace MvvmMobile.Core.Navigation
{
    /// <summary>
    /// How NavigateBack leaves the current view; POP is the default.
    /// </summary>
    public enum BackBehaviour
    {
        POP,
        GoToPagePrevious
    }

    public interface INavigation
    {
        void NavigateTo(Type viewModelType, IPayload payload = null, Action<Guid> callback = null, bool clearHistory = false, bool animated = true, bool isLastOne = true);

        void NavigateTo<T>(IPayload payload = null, Action<Guid> callback = null, bool clearHistory = false, bool animated = true, bool isLastOne = true, bool addToBackStack = false, bool hideMenu = false)
            where T : IBaseViewModel;

        void NavigateToSubView(Type viewModelType, IPayload payload = null, Action<Guid> callback = null, bool clearHistory = false);

        void NavigateToSubView<T>(IPayload payload = null, Action<Guid> callback = null, bool clearHistory = false)
            where T : IBaseViewModel;

        void NavigateBack(Action done = null, BackBehaviour behaviour = BackBehaviour.POP, bool animated = true);

        /// <summary>
        /// Goes back, then calls callbackAction with payloadId.
        /// </summary>
        void NavigateBack(Action<Guid> callbackAction, Guid payloadId, Action done = null, BackBehaviour behaviour = BackBehaviour.POP, bool animated = true);

        /// <summary>
        /// Goes back until the view of T is on top.
        /// </summary>
        Task NavigateBack<T>() where T : IBaseViewModel;

        Task NavigateBack<T>(Action<Guid> callbackAction, Guid payloadId) where T : IBaseViewModel;

        Task NavigateBack(Type viewModelInterfaceType);

        Task NavigateBack(Type viewModelInterfaceType, Action<Guid> callbackAction, Guid payloadId);
    }
}
