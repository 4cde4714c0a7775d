// Stands in for MvvmMobile's Android navigation: view models to activities and fragments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;

namespace MvvmMobile.Droid.Navigation
{
    /// <summary>
    /// Implemented by the activities that hold a fragment container (ActivityBase).
    /// </summary>
    internal interface IFragmentContainerHost
    {
        int FragmentContainerId { get; }
    }

    /// <summary>
    /// Finds the view of a view model through the mappings of Bootstrapper.AddViewMapping. An
    /// activity view is started with an Intent, a fragment view replaces the content of the current
    /// activity's fragment container (an activity without one: the fragment gets an activity of its
    /// own, FragmentHolderActivity). The payload and the callback travel as ids in the Intent
    /// extras or the fragment arguments; ActivityBase and FragmentBase read them back.
    /// </summary>
    public class AppNavigation : INavigation
    {
        internal const string PayloadIdKey = "MvvmMobile.PayloadId";
        internal const string CallbackIdKey = "MvvmMobile.CallbackId";

        private readonly IPayloads _payloads;
        private readonly Dictionary<Guid, Action<Guid>> _callbacks = new Dictionary<Guid, Action<Guid>>();

        // Activities of ActivityBase, oldest first; added on create, removed on destroy. Read from
        // the app's background work too (GetContext), so changed and read under its lock.
        private readonly List<Activity> _activities = new List<Activity>();

        // The activity created last: what GetContext gives while no activity is live, as the phone
        // keeps knowing it until another comes.
        private Activity _lastActivity;

        public AppNavigation(IPayloads payloads)
        {
            _payloads = payloads;
        }

        /// <summary>
        /// The container that fragment views go into when the current activity names none.
        /// </summary>
        public int FragmentContainerId { get; set; }

        /// <summary>
        /// The current (top, not finishing) activity, else the activity created last, or the
        /// application context when there is none.
        /// </summary>
        public Context GetContext()
        {
            return (Context)CurrentActivity ?? _lastActivity ?? Application.Context;
        }

        public Dictionary<Type, Type> GetViewMapper()
        {
            return Bootstrapper.ViewMapper;
        }

        public void NavigateTo(Type viewModelType, IPayload payload = null, Action<Guid> callback = null, bool clearHistory = false, bool animated = true, bool isLastOne = true)
        {
            Show(viewModelType, payload, callback, clearHistory, animated, false);
        }

        /// <summary>
        /// A fragment view goes onto the back stack unless clearHistory is set; addToBackStack puts
        /// it there in any case. hideMenu is the app's concern: its screens hide their own menu.
        /// </summary>
        public void NavigateTo<T>(IPayload payload = null, Action<Guid> callback = null, bool clearHistory = false, bool animated = true, bool isLastOne = true, bool addToBackStack = false, bool hideMenu = false)
            where T : IBaseViewModel
        {
            Show(typeof(T), payload, callback, clearHistory, animated, addToBackStack);
        }

        public void NavigateToSubView(Type viewModelType, IPayload payload = null, Action<Guid> callback = null, bool clearHistory = false)
        {
            Show(viewModelType, payload, callback, clearHistory, true, false);
        }

        public void NavigateToSubView<T>(IPayload payload = null, Action<Guid> callback = null, bool clearHistory = false)
            where T : IBaseViewModel
        {
            Show(typeof(T), payload, callback, clearHistory, true, false);
        }

        /// <summary>
        /// Pops the current activity's fragment back stack by one, or finishes the activity when its
        /// back stack is empty. Both behaviours go one step back.
        /// </summary>
        public void NavigateBack(Action done = null, BackBehaviour behaviour = BackBehaviour.POP, bool animated = true)
        {
            var activity = CurrentActivity;
            Trace($"back ({behaviour}) from {activity?.GetType().Name}");
            if (activity != null)
            {
                var fragmentManager = (activity as FragmentActivity)?.SupportFragmentManager;
                if (fragmentManager != null && fragmentManager.BackStackEntryCount > 0)
                {
                    fragmentManager.PopBackStackImmediate();
                }
                else
                {
                    activity.Finish();
                    if (!animated)
                    {
                        activity.OverridePendingTransition(0, 0);
                    }
                }
            }

            done?.Invoke();
        }

        public void NavigateBack(Action<Guid> callbackAction, Guid payloadId, Action done = null, BackBehaviour behaviour = BackBehaviour.POP, bool animated = true)
        {
            NavigateBack(done, behaviour, animated);
            callbackAction?.Invoke(payloadId);
        }

        public Task NavigateBack<T>() where T : IBaseViewModel
        {
            return NavigateBack(typeof(T));
        }

        public Task NavigateBack<T>(Action<Guid> callbackAction, Guid payloadId) where T : IBaseViewModel
        {
            return NavigateBack(typeof(T), callbackAction, payloadId);
        }

        /// <summary>
        /// Pops fragments and finishes activities, from the top, until the view of the view model is
        /// on top. When that view is nowhere in the history, every view is closed.
        /// </summary>
        public Task NavigateBack(Type viewModelInterfaceType)
        {
            var viewType = ViewFor(viewModelInterfaceType);
            Trace($"back to {viewType.Name}");

            foreach (var activity in LiveActivities().Reverse().ToList())
            {
                if (activity.GetType() == viewType)
                {
                    return Task.CompletedTask;
                }

                var fragmentManager = (activity as FragmentActivity)?.SupportFragmentManager;
                if (fragmentManager != null)
                {
                    var containerId = ContainerIdOf(activity);
                    while (fragmentManager.FindFragmentById(containerId)?.GetType() != viewType && fragmentManager.BackStackEntryCount > 0)
                    {
                        fragmentManager.PopBackStackImmediate();
                    }

                    if (fragmentManager.FindFragmentById(containerId)?.GetType() == viewType)
                    {
                        return Task.CompletedTask;
                    }
                }

                activity.Finish();
            }

            return Task.CompletedTask;
        }

        public async Task NavigateBack(Type viewModelInterfaceType, Action<Guid> callbackAction, Guid payloadId)
        {
            await NavigateBack(viewModelInterfaceType);
            callbackAction?.Invoke(payloadId);
        }

        internal void ActivityCreated(Activity activity)
        {
            lock (_activities)
            {
                _activities.Remove(activity);
                _activities.Add(activity);
                _lastActivity = activity;
            }
        }

        internal void ActivityDestroyed(Activity activity)
        {
            lock (_activities) _activities.Remove(activity);
        }

        /// <summary>
        /// Sets the callback that the caller gave (none: null) and hands the payload id (none:
        /// Guid.Empty) to the view model, from the arguments that Show wrote.
        /// </summary>
        internal void InitViewModel(IBaseViewModel viewModel, Bundle arguments)
        {
            var payloadId = ReadId(arguments, PayloadIdKey);
            var callbackId = ReadId(arguments, CallbackIdKey);

            if (viewModel is BaseViewModel baseViewModel)
            {
                _callbacks.TryGetValue(callbackId, out var callback);
                baseViewModel.CallbackAction = callback;
            }

            viewModel.InitWithPayload(payloadId);
        }

        private Activity CurrentActivity => LiveActivities().LastOrDefault();

        private IEnumerable<Activity> LiveActivities()
        {
            lock (_activities) return _activities.Where(a => !a.IsFinishing).ToList();
        }

        private int ContainerIdOf(Activity activity)
        {
            return activity is IFragmentContainerHost host && host.FragmentContainerId != 0
                ? host.FragmentContainerId
                : FragmentContainerId;
        }

        private Type ViewFor(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException(nameof(viewModelType));
            }

            if (!Bootstrapper.ViewMapper.TryGetValue(viewModelType, out var viewType))
            {
                throw new InvalidOperationException($"No view is mapped to {viewModelType.FullName}.");
            }

            return viewType;
        }

        private void Show(Type viewModelType, IPayload payload, Action<Guid> callback, bool clearHistory, bool animated, bool addToBackStack)
        {
            var viewType = ViewFor(viewModelType);
            Trace($"to {viewType.Name} (clear history: {clearHistory})");

            var arguments = new Bundle();
            if (payload != null)
            {
                var payloadId = Guid.NewGuid();
                _payloads.Add(payloadId, payload);
                arguments.PutString(PayloadIdKey, payloadId.ToString());
            }

            if (callback != null)
            {
                var callbackId = Guid.NewGuid();
                _callbacks[callbackId] = callback;
                arguments.PutString(CallbackIdKey, callbackId.ToString());
            }

            if (typeof(Activity).IsAssignableFrom(viewType))
            {
                StartActivity(viewType, arguments, clearHistory, animated);
            }
            else if (typeof(Fragment).IsAssignableFrom(viewType))
            {
                ShowFragment(viewType, arguments, clearHistory, addToBackStack);
            }
            else
            {
                throw new InvalidOperationException($"{viewType.FullName} is neither an Activity nor a Fragment.");
            }
        }

        private void StartActivity(Type viewType, Bundle arguments, bool clearHistory, bool animated)
        {
            var context = GetContext();
            var intent = new Intent(context, viewType);
            intent.PutExtras(arguments);

            if (clearHistory)
            {
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            }
            else if (!(context is Activity))
            {
                intent.AddFlags(ActivityFlags.NewTask);
            }

            if (!animated)
            {
                intent.AddFlags(ActivityFlags.NoAnimation);
            }

            context.StartActivity(intent);
        }

        private void ShowFragment(Type viewType, Bundle arguments, bool clearHistory, bool addToBackStack)
        {
            if (!(CurrentActivity is FragmentActivity activity))
            {
                throw new InvalidOperationException($"{viewType.FullName} is a fragment and there is no activity to hold it.");
            }

            if (ContainerIdOf(activity) == 0)
            {
                var intent = new Intent(activity, typeof(FragmentHolderActivity)).PutExtras(arguments).PutExtra(FragmentHolderActivity.FragmentTypeKey, viewType.AssemblyQualifiedName);
                activity.StartActivity(intent);
                return;
            }

            var fragment = (Fragment)Activator.CreateInstance(viewType);
            fragment.Arguments = arguments;

            var fragmentManager = activity.SupportFragmentManager;
            if (clearHistory)
            {
                while (fragmentManager.BackStackEntryCount > 0)
                {
                    fragmentManager.PopBackStackImmediate();
                }
            }

            var transaction = fragmentManager.BeginTransaction().Replace(ContainerIdOf(activity), fragment);
            if (!clearHistory || addToBackStack)
            {
                transaction.AddToBackStack(viewType.Name);
            }

            transaction.CommitAllowingStateLoss();
        }

        private static Guid ReadId(Bundle arguments, string key)
        {
            return Guid.TryParse(arguments?.GetString(key), out var id) ? id : Guid.Empty;
        }

        private static void Trace(string message)
        {
            if (Bootstrapper.TraceNavigation)
            {
                System.Diagnostics.Debug.WriteLine("AppNavigation: " + message);
            }
        }
    }

    /// <summary>
    /// Holds a fragment view that is shown while the current activity has no fragment container;
    /// back leaves it as it leaves any activity.
    /// </summary>
    internal sealed class FragmentHolderActivity : AppCompatActivity, IFragmentContainerHost
    {
        internal const string FragmentTypeKey = "MvvmMobile.FragmentType";

        public int FragmentContainerId => Android.Resource.Id.Content;

        private static AppNavigation Navigation => Resolver.Resolve<INavigation>() as AppNavigation;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Navigation?.ActivityCreated(this);

            var fragment = (Fragment)Activator.CreateInstance(Type.GetType(Intent.GetStringExtra(FragmentTypeKey), true));
            fragment.Arguments = Intent.Extras;
            SupportFragmentManager.BeginTransaction().Replace(FragmentContainerId, fragment).Commit();
        }

        public override void OnBackPressed()
        {
            if (!(SupportFragmentManager.FindFragmentById(FragmentContainerId) is View.FragmentBase fragment && fragment.OnBackPressed()))
            {
                base.OnBackPressed();
            }
        }

        protected override void OnDestroy()
        {
            Navigation?.ActivityDestroyed(this);
            base.OnDestroy();
        }
    }
}
