// Stands in for AndroidX.Fragment (Fragment, FragmentManager, FragmentTransaction, DialogFragment, FragmentActivity, FragmentPagerAdapter).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// Fragment hosting for this stub: the activity's lifecycle calls set its FragmentManager's
    /// state, and the manager walks each added fragment one step at a time up or down through these
    /// states, calling the matching callbacks and pushing the same state into any child manager.
    /// Committed transactions are queued and run from a main-loop post or the next
    /// ExecutePendingTransactions call, while CommitNow runs at once, and a pop replays a back
    /// stack record's operations in reverse. Every creation callback gets a null bundle, and
    /// SetMaxLifecycle takes this enum where AndroidX takes a Lifecycle.State.
    /// </summary>
    public enum FragmentState { Initializing = 0, Created = 1, ViewCreated = 2, Started = 3, Resumed = 4 }

    public class FragmentActivity : Activity
    {
        FragmentManager _fragments;
        public FragmentActivity() { }
        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public FragmentManager SupportFragmentManager => _fragments ??= new FragmentManager(this, null);
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SupportFragmentManager.DispatchState(FragmentState.Created);
        }
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0) SupportFragmentManager.PopBackStackImmediate();
            else base.OnBackPressed();
        }
        internal override void PerformStart() { base.PerformStart(); SupportFragmentManager.DispatchState(FragmentState.Started); }
        internal override void PerformResume() { SupportFragmentManager.ExecutePendingTransactions(); base.PerformResume(); SupportFragmentManager.DispatchState(FragmentState.Resumed); }
        internal override void PerformPause() { SupportFragmentManager.DispatchState(FragmentState.Started); base.PerformPause(); }
        internal override void PerformStop() { SupportFragmentManager.DispatchState(FragmentState.ViewCreated); base.PerformStop(); }
        internal override void PerformDestroy() { SupportFragmentManager.DispatchState(FragmentState.Initializing); SupportFragmentManager.Destroyed = true; base.PerformDestroy(); }
        internal override void OnCreateFragmentOptionsMenus(IMenu menu) => SupportFragmentManager.DispatchCreateOptionsMenu(menu, MenuInflater);
        internal override bool DispatchFragmentOptionsItemSelected(IMenuItem item) => SupportFragmentManager.DispatchOptionsItemSelected(item);
        public virtual void OnAttachFragment(Fragment fragment) { }
    }

    public class Fragment : Java.Lang.Object, View.IOnCreateContextMenuListener
    {
        FragmentManager _child;
        bool _hasOptionsMenu;
        public Fragment() { }
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public FragmentState State { get; internal set; }
        internal FragmentState MaxState { get; set; } = FragmentState.Resumed;
        internal FragmentManager Manager { get; set; }
        internal int ContainerId { get; set; }
        internal bool InBackStack { get; set; }
        internal bool Removing { get; set; }

        public FragmentActivity Activity => Manager?.HostActivity;
        public Context Context => Manager?.HostActivity;
        public Bundle Arguments { get; set; }
        public string Tag { get; internal set; }
        public int Id => ContainerId;
        public View View { get; internal set; }
        public Fragment ParentFragment => Manager?.ParentFragment;
        public FragmentManager FragmentManager => Manager;
        public FragmentManager ParentFragmentManager => Manager ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not associated with a fragment manager.");
        public FragmentManager ChildFragmentManager => Manager == null ? throw new Java.Lang.IllegalStateException("Fragment " + this + " has not been attached yet.") : _child ??= new FragmentManager(Manager.HostActivity, this, State);
        public Resources Resources => RequireContext().Resources;
        public LayoutInflater LayoutInflater => LayoutInflater.From(RequireContext());
        public bool IsAdded => Manager != null && !Removing;
        public bool IsDetached { get; internal set; }
        public bool IsRemoving => Removing;
        public bool IsResumed => State == FragmentState.Resumed;
        public bool IsHidden { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsAttachedToWindow && View.Visibility == ViewStates.Visible;
        /// <summary>
        /// Always false here, whereas AndroidX reports true once the state has been saved, after
        /// which commits that do not allow state loss throw.
        /// </summary>
        public bool IsStateSaved => false;
        public bool RetainInstance { get; set; }
        public bool UserVisibleHint { get; set; } = true;
        public bool HasOptionsMenu { get => _hasOptionsMenu; set { if (_hasOptionsMenu == value) return; _hasOptionsMenu = value; if (IsAdded && !IsHidden) Activity?.InvalidateOptionsMenu(); } }
        public void SetHasOptionsMenu(bool hasMenu) => HasOptionsMenu = hasMenu;
        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");
        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.");
        public View RequireView() => View ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " did not return a View from onCreateView() or this was called before onCreateView().");
        public Bundle RequireArguments() => Arguments ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " does not have any arguments.");
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode) => RequireActivity().StartActivityForResult(intent, requestCode);
        /// <summary>
        /// Shows no system prompt: the result is posted to the main loop, with each permission
        /// granted unless AndroidHost.PermissionPolicy returns false for it.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            AndroidHost.MainLoop.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(p => AndroidHost.PermissionPolicy?.Invoke(p) ?? true ? Permission.Granted : Permission.Denied).ToArray()), 0, this);
        public void RegisterForContextMenu(View view) => view.SetOnCreateContextMenuListener(this);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual void OnPrepareOptionsMenu(IMenu menu) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) => Activity?.OnCreateContextMenu(menu, v, menuInfo);
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
        /// <summary>
        /// Ignored here: menus are built and dispatched whatever this is set to, whereas AndroidX
        /// leaves out the items of a fragment whose menu is not visible.
        /// </summary>
        public virtual void SetMenuVisibility(bool menuVisible) { }

        // Lifecycle steps driven by the fragment manager; a dialog fragment puts its view into its dialog instead.
        internal virtual void PerformCreateView(ViewGroup container)
        {
            // The null bundle means a fragment here never sees restored state, unlike AndroidX
            // after the activity is recreated.
            var view = OnCreateView(LayoutInflater.From(Manager.HostActivity), container, null);
            View = view;
            if (view != null)
            {
                if (container != null) container.AddView(view);
                if (IsHidden) view.Visibility = ViewStates.Gone;
                OnViewCreated(view, null);
            }
            OnActivityCreated(null);
            OnViewStateRestored(null);
        }
        internal virtual void PerformStart() => OnStart();
        internal virtual void PerformStop() => OnStop();
        internal virtual void PerformDestroyView()
        {
            OnDestroyView();
            if (View?.Parent is ViewGroup parent) parent.RemoveView(View);
            View = null;
        }
        internal FragmentManager ChildManagerIfAny => _child;
        public override string ToString() => GetType().Name + (Tag != null ? " (" + Tag + ")" : "");
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly List<Fragment> _added = new List<Fragment>();
        readonly List<BackStackRecord> _backStack = new List<BackStackRecord>();
        readonly List<BackStackRecord> _pending = new List<BackStackRecord>();
        bool _executing;
        internal FragmentManager(FragmentActivity host, Fragment parent, FragmentState state = FragmentState.Initializing) { HostActivity = host; ParentFragment = parent; ManagerState = state; }
        internal FragmentActivity HostActivity { get; }
        internal Fragment ParentFragment { get; }
        internal FragmentState ManagerState { get; private set; }
        internal bool Destroyed { get; set; }
        public IList<Fragment> Fragments => _added.ToList();
        public int BackStackEntryCount => _backStack.Count;
        public bool IsDestroyed => Destroyed;
        public bool IsStateSaved => false;
        public event EventHandler BackStackChanged;
        public FragmentTransaction BeginTransaction() => new BackStackRecord(this);
        /// <summary>
        /// Unlike AndroidX, this also searches child fragment managers and skips fragments that
        /// were removed but kept for the back stack; the same holds for FindFragmentByTag.
        /// </summary>
        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.ContainerId == id) ?? _added.Select(f => f.ChildManagerIfAny?.FindFragmentById(id)).FirstOrDefault(f => f != null);
        public Fragment FindFragmentByTag(string tag) => tag == null ? null : _added.LastOrDefault(f => f.Tag == tag) ?? _added.Select(f => f.ChildManagerIfAny?.FindFragmentByTag(tag)).FirstOrDefault(f => f != null);
        public BackStackEntry GetBackStackEntryAt(int index) => _backStack[index];
        public void PopBackStack() => AndroidHost.MainLoop.Post(() => PopBackStackImmediate(), 0, this);
        public void PopBackStack(string name, int flags) => AndroidHost.MainLoop.Post(() => PopBackStackImmediate(name, flags), 0, this);
        public void PopBackStack(int id, int flags) => AndroidHost.MainLoop.Post(() => PopBackStackImmediate(id, flags), 0, this);
        public const int PopBackStackInclusive = 1;
        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (_backStack.Count == 0) return false;
            PopTo(_backStack.Count - 1);
            return true;
        }
        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            if (name == null) return (flags & PopBackStackInclusive) != 0 ? PopAll() : PopBackStackImmediate();
            var index = _backStack.FindLastIndex(r => r.Name == name);
            if (index < 0) return false;
            if ((flags & PopBackStackInclusive) == 0) index++;
            if (index >= _backStack.Count) return false;
            PopTo(index);
            return true;
        }
        public bool PopBackStackImmediate(int id, int flags)
        {
            ExecutePendingTransactions();
            // AndroidX throws on a negative id; here such an id only finds no record and the
            // method returns false.
            var index = _backStack.FindLastIndex(r => r.Index == id);
            if (index < 0) return false;
            if ((flags & PopBackStackInclusive) == 0) index++;
            if (index >= _backStack.Count) return false;
            PopTo(index);
            return true;
        }
        bool PopAll() { if (_backStack.Count == 0) return false; PopTo(0); return true; }
        void PopTo(int index)
        {
            for (var i = _backStack.Count - 1; i >= index; i--)
            {
                var record = _backStack[i];
                _backStack.RemoveAt(i);
                record.Run(true);
            }
            BackStackChanged?.Invoke(this, EventArgs.Empty);
            HostActivity?.InvalidateOptionsMenu();
        }
        public bool ExecutePendingTransactions()
        {
            // A nested call returns false, where AndroidX throws because transactions are already
            // executing.
            if (_executing) return false;
            var any = false;
            while (true)
            {
                BackStackRecord next;
                lock (_pending) { if (_pending.Count == 0) break; next = _pending[0]; _pending.RemoveAt(0); }
                Execute(next);
                any = true;
            }
            return any;
        }

        internal void Enqueue(BackStackRecord record)
        {
            lock (_pending) _pending.Add(record);
            AndroidHost.MainLoop.Post(() => ExecutePendingTransactions(), 0, this);
        }

        internal void Execute(BackStackRecord record)
        {
            if (Destroyed) return;
            _executing = true;
            try
            {
                record.Run(false);
                if (record.AddToBackStackRequested) { record.Index = _backStack.Count; _backStack.Add(record); BackStackChanged?.Invoke(this, EventArgs.Empty); }
            }
            finally { _executing = false; }
            HostActivity?.InvalidateOptionsMenu();
        }

        internal void AddFragment(Fragment f, int containerId, string tag)
        {
            if (f.Manager != null && f.Manager != this) throw new Java.Lang.IllegalStateException("Fragment " + f + " is already added to another FragmentManager");
            if (_added.Contains(f)) throw new Java.Lang.IllegalStateException("Fragment already added: " + f);
            f.Manager = this;
            f.Removing = false;
            f.IsDetached = false;
            if (containerId != 0) f.ContainerId = containerId;
            if (tag != null) f.Tag = tag;
            _added.Add(f);
            HostActivity?.OnAttachFragment(f);
            MoveToState(f, Target(f));
        }

        internal void RemoveFragment(Fragment f, bool keepForBackStack)
        {
            if (!_added.Remove(f)) return;
            f.Removing = true;
            if (keepForBackStack) { f.InBackStack = true; MoveToState(f, FragmentState.Created); }
            else { f.InBackStack = false; MoveToState(f, FragmentState.Initializing); }
        }

        internal void HideFragment(Fragment f, bool hidden)
        {
            if (f.IsHidden == hidden) return;
            f.IsHidden = hidden;
            if (f.View != null) f.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hidden);
        }

        internal void DetachFragment(Fragment f)
        {
            if (f.IsDetached) return;
            f.IsDetached = true;
            _added.Remove(f);
            MoveToState(f, FragmentState.Created);
        }

        internal void AttachFragment(Fragment f)
        {
            if (!f.IsDetached) return;
            f.IsDetached = false;
            if (!_added.Contains(f)) _added.Add(f);
            MoveToState(f, Target(f));
        }

        internal void SetMaxState(Fragment f, FragmentState max)
        {
            f.MaxState = max;
            if (_added.Contains(f)) MoveToState(f, Target(f));
        }

        FragmentState Target(Fragment f) => (FragmentState)Math.Min((int)ManagerState, (int)f.MaxState);

        internal void DispatchState(FragmentState state)
        {
            if (state > ManagerState) ExecutePendingTransactions();
            ManagerState = state;
            foreach (var f in _added.ToList()) MoveToState(f, Target(f));
            if (state == FragmentState.Initializing)
                foreach (var f in _backStack.SelectMany(r => r.RemovedFragments).Distinct().ToList()) MoveToState(f, FragmentState.Initializing);
        }

        ViewGroup FindContainer(Fragment f)
        {
            if (f.ContainerId == 0) return null;
            var view = ParentFragment != null ? ParentFragment.View?.FindViewById(f.ContainerId) : HostActivity.FindViewById(f.ContainerId);
            if (view == null)
                throw new Java.Lang.IllegalArgumentException("No view found for id 0x" + f.ContainerId.ToString("x") + " (" + AndroidHost.Resources.NameOf(f.ContainerId) + ") for fragment " + f);
            return view as ViewGroup ?? throw new Java.Lang.IllegalArgumentException("View for id " + AndroidHost.Resources.NameOf(f.ContainerId) + " is not a ViewGroup");
        }

        internal void MoveToState(Fragment f, FragmentState target)
        {
            while (f.State < target)
            {
                switch (f.State)
                {
                    case FragmentState.Initializing:
                        f.OnAttach(HostActivity);
                        f.State = FragmentState.Created;
                        f.OnCreate(null);
                        f.ChildManagerIfAny?.DispatchState(FragmentState.Created);
                        break;
                    case FragmentState.Created:
                        f.State = FragmentState.ViewCreated;
                        f.PerformCreateView(FindContainer(f));
                        f.ChildManagerIfAny?.DispatchState(FragmentState.ViewCreated);
                        break;
                    case FragmentState.ViewCreated:
                        f.State = FragmentState.Started;
                        f.PerformStart();
                        f.ChildManagerIfAny?.DispatchState(FragmentState.Started);
                        break;
                    case FragmentState.Started:
                        f.State = FragmentState.Resumed;
                        f.OnResume();
                        f.ChildManagerIfAny?.DispatchState(FragmentState.Resumed);
                        break;
                }
            }
            while (f.State > target)
            {
                switch (f.State)
                {
                    case FragmentState.Resumed:
                        f.ChildManagerIfAny?.DispatchState(FragmentState.Started);
                        f.OnPause();
                        f.State = FragmentState.Started;
                        break;
                    case FragmentState.Started:
                        f.ChildManagerIfAny?.DispatchState(FragmentState.ViewCreated);
                        f.PerformStop();
                        f.State = FragmentState.ViewCreated;
                        break;
                    case FragmentState.ViewCreated:
                        f.ChildManagerIfAny?.DispatchState(FragmentState.Created);
                        f.PerformDestroyView();
                        f.State = FragmentState.Created;
                        break;
                    case FragmentState.Created:
                        f.ChildManagerIfAny?.DispatchState(FragmentState.Initializing);
                        f.OnDestroy();
                        f.OnDetach();
                        f.State = FragmentState.Initializing;
                        if (!f.InBackStack) f.Manager = null;
                        break;
                }
            }
        }

        internal void DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            foreach (var f in _added.Where(f => !f.IsHidden && f.State >= FragmentState.Created).ToList())
            {
                if (f.HasOptionsMenu) { f.OnCreateOptionsMenu(menu, inflater); f.OnPrepareOptionsMenu(menu); }
                f.ChildManagerIfAny?.DispatchCreateOptionsMenu(menu, inflater);
            }
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            foreach (var f in _added.Where(f => !f.IsHidden && f.State >= FragmentState.Created).ToList())
            {
                if (f.HasOptionsMenu && f.OnOptionsItemSelected(item)) return true;
                if (f.ChildManagerIfAny?.DispatchOptionsItemSelected(item) == true) return true;
            }
            return false;
        }

        public interface BackStackEntry
        {
            int Id { get; }
            string Name { get; }
        }
    }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
        public const int TransitNone = 0;
        public const int TransitFragmentOpen = 4097;
        public const int TransitFragmentClose = 8194;
        public const int TransitFragmentFade = 4099;
        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment);
        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment, string tag);
        public abstract FragmentTransaction Add(Fragment fragment, string tag);
        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment);
        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag);
        public abstract FragmentTransaction Remove(Fragment fragment);
        public abstract FragmentTransaction Hide(Fragment fragment);
        public abstract FragmentTransaction Show(Fragment fragment);
        public abstract FragmentTransaction Detach(Fragment fragment);
        public abstract FragmentTransaction Attach(Fragment fragment);
        public abstract FragmentTransaction AddToBackStack(string name);
        public abstract FragmentTransaction DisallowAddToBackStack();
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit);
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit);
        public abstract FragmentTransaction SetTransition(int transit);
        public abstract FragmentTransaction SetReorderingAllowed(bool reorderingAllowed);
        public abstract FragmentTransaction SetMaxLifecycle(Fragment fragment, FragmentState state);
        public abstract FragmentTransaction RunOnCommit(Action runnable);
        public abstract int Commit();
        public abstract int CommitAllowingStateLoss();
        public abstract void CommitNow();
        public abstract void CommitNowAllowingStateLoss();
        public abstract bool IsEmpty { get; }
    }

    sealed class BackStackRecord : FragmentTransaction, FragmentManager.BackStackEntry
    {
        enum Cmd { Add, Replace, Remove, Hide, Show, Detach, Attach, MaxState }
        sealed class Op { public Cmd Cmd; public Fragment Fragment; public int Container; public string Tag; public List<Fragment> Replaced = new List<Fragment>(); public FragmentState State; public FragmentState OldState; }
        readonly FragmentManager _manager;
        readonly List<Op> _ops = new List<Op>();
        readonly List<Action> _onCommit = new List<Action>();
        bool _committed, _allowAddToBackStack = true;
        public BackStackRecord(FragmentManager manager) => _manager = manager;
        public bool AddToBackStackRequested { get; private set; }
        public string Name { get; private set; }
        public int Index { get; set; } = -1;
        int FragmentManager.BackStackEntry.Id => Index;
        public IEnumerable<Fragment> RemovedFragments => _ops.Where(o => o.Cmd == Cmd.Remove || o.Cmd == Cmd.Replace).SelectMany(o => o.Cmd == Cmd.Remove ? new[] { o.Fragment } : o.Replaced.ToArray());
        FragmentTransaction Push(Op op) { _ops.Add(op); return this; }
        public override FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        // As on the phone, the tag is the fragment's as soon as the operation is added, before the commit.
        public override FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { if (tag != null) fragment.Tag = tag; return Push(new Op { Cmd = Cmd.Add, Fragment = fragment, Container = containerViewId, Tag = tag }); }
        public override FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);
        public override FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public override FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            if (containerViewId == 0) throw new Java.Lang.IllegalArgumentException("Must use non-zero containerViewId");
            return Push(new Op { Cmd = Cmd.Replace, Fragment = fragment, Container = containerViewId, Tag = tag });
        }
        public override FragmentTransaction Remove(Fragment fragment) => Push(new Op { Cmd = Cmd.Remove, Fragment = fragment });
        public override FragmentTransaction Hide(Fragment fragment) => Push(new Op { Cmd = Cmd.Hide, Fragment = fragment });
        public override FragmentTransaction Show(Fragment fragment) => Push(new Op { Cmd = Cmd.Show, Fragment = fragment });
        public override FragmentTransaction Detach(Fragment fragment) => Push(new Op { Cmd = Cmd.Detach, Fragment = fragment });
        public override FragmentTransaction Attach(Fragment fragment) => Push(new Op { Cmd = Cmd.Attach, Fragment = fragment });
        public override FragmentTransaction SetMaxLifecycle(Fragment fragment, FragmentState state) => Push(new Op { Cmd = Cmd.MaxState, Fragment = fragment, State = state });
        public override FragmentTransaction AddToBackStack(string name)
        {
            if (!_allowAddToBackStack) throw new Java.Lang.IllegalStateException("This FragmentTransaction is not allowed to be added to the back stack.");
            AddToBackStackRequested = true; Name = name; return this;
        }
        public override FragmentTransaction DisallowAddToBackStack()
        {
            if (AddToBackStackRequested) throw new Java.Lang.IllegalStateException("This transaction is already being added to the back stack");
            _allowAddToBackStack = false; return this;
        }
        /// <summary>
        /// Animations, transitions and reordering are accepted and ignored, so each operation takes
        /// effect at once in the order given.
        /// </summary>
        public override FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public override FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;
        public override FragmentTransaction SetTransition(int transit) => this;
        public override FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;
        /// <summary>
        /// AndroidX disallows adding to the back stack once RunOnCommit is used; here both may be
        /// combined.
        /// </summary>
        public override FragmentTransaction RunOnCommit(Action runnable) { _onCommit.Add(runnable); return this; }
        public override bool IsEmpty => _ops.Count == 0;
        void CheckCommit() { if (_committed) throw new Java.Lang.IllegalStateException("commit already called"); _committed = true; }
        public override int Commit() { CheckCommit(); _manager.Enqueue(this); return AddToBackStackRequested ? _manager.BackStackEntryCount : -1; }
        public override int CommitAllowingStateLoss() => Commit();
        public override void CommitNow()
        {
            if (AddToBackStackRequested) throw new Java.Lang.IllegalStateException("This transaction is already being added to the back stack");
            CheckCommit();
            _manager.Execute(this);
        }
        public override void CommitNowAllowingStateLoss() => CommitNow();

        public void Run(bool pop)
        {
            if (!pop)
            {
                foreach (var op in _ops)
                {
                    switch (op.Cmd)
                    {
                        case Cmd.Add: _manager.AddFragment(op.Fragment, op.Container, op.Tag); break;
                        case Cmd.Replace:
                            op.Replaced = _manager.Fragments.Where(f => f.ContainerId == op.Container && f != op.Fragment).ToList();
                            foreach (var old in op.Replaced) _manager.RemoveFragment(old, AddToBackStackRequested);
                            if (!_manager.Fragments.Contains(op.Fragment)) _manager.AddFragment(op.Fragment, op.Container, op.Tag);
                            break;
                        case Cmd.Remove: _manager.RemoveFragment(op.Fragment, AddToBackStackRequested); break;
                        case Cmd.Hide: _manager.HideFragment(op.Fragment, true); break;
                        case Cmd.Show: _manager.HideFragment(op.Fragment, false); break;
                        case Cmd.Detach: _manager.DetachFragment(op.Fragment); break;
                        case Cmd.Attach: _manager.AttachFragment(op.Fragment); break;
                        case Cmd.MaxState: op.OldState = op.Fragment.MaxState; _manager.SetMaxState(op.Fragment, op.State); break;
                    }
                }
                foreach (var a in _onCommit) a();
                return;
            }
            foreach (var op in Enumerable.Reverse(_ops))
            {
                switch (op.Cmd)
                {
                    case Cmd.Add: op.Fragment.InBackStack = false; _manager.RemoveFragment(op.Fragment, false); break;
                    case Cmd.Replace:
                        op.Fragment.InBackStack = false;
                        _manager.RemoveFragment(op.Fragment, false);
                        foreach (var old in op.Replaced) { old.InBackStack = false; _manager.AddFragment(old, old.ContainerId, old.Tag); }
                        break;
                    case Cmd.Remove: op.Fragment.InBackStack = false; _manager.AddFragment(op.Fragment, op.Fragment.ContainerId, op.Fragment.Tag); break;
                    case Cmd.Hide: _manager.HideFragment(op.Fragment, false); break;
                    case Cmd.Show: _manager.HideFragment(op.Fragment, true); break;
                    case Cmd.Detach: _manager.AttachFragment(op.Fragment); break;
                    case Cmd.Attach: _manager.DetachFragment(op.Fragment); break;
                    case Cmd.MaxState: _manager.SetMaxState(op.Fragment, op.OldState); break;
                }
            }
        }
    }

    public class DialogFragment : Fragment, IDialogInterfaceOnDismissListener
    {
        public const int StyleNormal = 0;
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        public const int StyleNoInput = 3;
        bool _dismissed, _viewDestroyed;
        public DialogFragment() { }
        protected DialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Dialog Dialog { get; private set; }
        public int Theme { get; private set; }
        public int Style { get; private set; }
        /// <summary>
        /// Setting this only affects dialogs made afterwards, whereas AndroidX also updates a
        /// dialog that already exists.
        /// </summary>
        public bool Cancelable { get; set; } = true;
        public bool ShowsDialog { get; set; } = true;
        /// <summary>
        /// The style is only stored: no title, frame or input flags are applied, and AndroidX's
        /// panel theme for the no-frame and no-input styles is not chosen.
        /// </summary>
        public void SetStyle(int style, int theme) { Style = style; if (theme != 0) Theme = theme; }
        public Dialog RequireDialog() => Dialog ?? throw new Java.Lang.IllegalStateException("DialogFragment " + this + " does not have a Dialog.");
        public virtual void Show(FragmentManager manager, string tag)
        {
            _dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }
        public virtual int Show(FragmentTransaction transaction, string tag)
        {
            _dismissed = false;
            return transaction.Add(this, tag).Commit();
        }
        public void ShowNow(FragmentManager manager, string tag)
        {
            _dismissed = false;
            manager.BeginTransaction().Add(this, tag).CommitNow();
        }
        public virtual void Dismiss() => DismissInternal();
        public virtual void DismissAllowingStateLoss() => DismissInternal();
        void DismissInternal()
        {
            if (_dismissed) return;
            _dismissed = true;
            if (Dialog != null && Dialog.IsShowing) Dialog.Dismiss();
            // Always removes with a new transaction, whereas AndroidX pops the back stack instead
            // when the dialog was shown through Show with a transaction that was added to it.
            if (Manager != null && !Removing) Manager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
        }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(RequireContext(), Theme);
        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!_viewDestroyed) DismissInternal();
        }
        public virtual void OnCancel(IDialogInterface dialog) { }

        internal override void PerformCreateView(ViewGroup container)
        {
            if (!ShowsDialog) { base.PerformCreateView(container); return; }
            _viewDestroyed = false;
            Dialog = OnCreateDialog(null);
            Dialog.Owner = this;
            Dialog.SetCancelable(Cancelable);
            Dialog.DismissEvent += (s, e) => OnDismiss(Dialog ?? (IDialogInterface)s);
            Dialog.CancelEvent += (s, e) => OnCancel((IDialogInterface)s);
            var view = OnCreateView(LayoutInflater.From(Manager.HostActivity), null, null);
            View = view;
            if (view != null)
            {
                Dialog.SetContentView(view);
                OnViewCreated(view, null);
            }
            OnActivityCreated(null);
            OnViewStateRestored(null);
        }
        internal override void PerformStart()
        {
            base.PerformStart();
            if (Dialog != null && !_dismissed && !Dialog.IsShowing) Dialog.Show();
        }
        internal override void PerformDestroyView()
        {
            _viewDestroyed = true;
            if (Dialog != null && Dialog.IsShowing) Dialog.Dismiss();
            OnDestroyView();
            if (View?.Parent is ViewGroup parent) parent.RemoveView(View);
            View = null;
            Dialog = null;
        }
    }

    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        public const int BehaviorSetUserVisibleHint = 0;
        public const int BehaviorResumeOnlyCurrentFragment = 1;
        readonly FragmentManager _manager;
        readonly int _behavior;
        FragmentTransaction _current;
        Fragment _primary;
        protected FragmentPagerAdapter(FragmentManager fm) : this(fm, BehaviorSetUserVisibleHint) { }
        protected FragmentPagerAdapter(FragmentManager fm, int behavior) { _manager = fm; _behavior = behavior; }
        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;
        public override void StartUpdate(ViewGroup container)
        {
            if (container.Id == View.NoId) throw new Java.Lang.IllegalStateException("ViewPager with adapter " + this + " requires a view id");
        }
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            _current ??= _manager.BeginTransaction();
            var name = "android:switcher:" + container.Id + ":" + GetItemId(position);
            // A page made before (found by its tag) is attached again, not added.
            var fragment = _manager.FindFragmentByTag(name);
            if (fragment != null) _current.Attach(fragment);
            else _current.Add(container.Id, fragment = GetItem(position), name);
            if (fragment != _primary && _behavior == BehaviorResumeOnlyCurrentFragment) fragment.MaxState = FragmentState.Started;
            return fragment;
        }
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            _current ??= _manager.BeginTransaction();
            _current.Detach((Fragment)@object);
        }
        /// <summary>
        /// With BehaviorSetUserVisibleHint, AndroidX also updates the user visible hint and menu
        /// visibility of the old and new pages; this stub changes neither.
        /// </summary>
        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = (Fragment)@object;
            if (fragment == _primary) return;
            _current ??= _manager.BeginTransaction();
            if (_primary != null && _behavior == BehaviorResumeOnlyCurrentFragment) _current.SetMaxLifecycle(_primary, FragmentState.Started);
            if (_behavior == BehaviorResumeOnlyCurrentFragment) _current.SetMaxLifecycle(fragment, FragmentState.Resumed);
            _primary = fragment;
        }
        public override void FinishUpdate(ViewGroup container)
        {
            if (_current == null) return;
            var t = _current;
            _current = null;
            t.CommitNowAllowingStateLoss();
        }
        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    /// <summary>
    /// Unlike AndroidX, which removes pages that leave and saves their state, this adapter inherits
    /// the detach-and-reattach behaviour of FragmentPagerAdapter.
    /// </summary>
    public abstract class FragmentStatePagerAdapter : FragmentPagerAdapter
    {
        protected FragmentStatePagerAdapter(FragmentManager fm) : base(fm) { }
        protected FragmentStatePagerAdapter(FragmentManager fm, int behavior) : base(fm, behavior) { }
    }
}
