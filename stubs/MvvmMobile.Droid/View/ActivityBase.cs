// Stands in for MvvmMobile's Android activity base: an activity that shows a view model.
using System.ComponentModel;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using MvvmMobile.Droid.Navigation;

namespace MvvmMobile.Droid.View
{
    /// <summary>
    /// Resolves T and hands it the payload and callback of the navigation that started this
    /// activity. The view model gets OnLoaded once the activity is created and started,
    /// OnActivated on each resume and OnPaused on each pause.
    /// </summary>
    public class ActivityBase<T> : AppCompatActivity, IFragmentContainerHost where T : class, IBaseViewModel
    {
        private bool _isLoaded;
        private readonly System.Collections.Generic.List<string> _raisedBeforeStart = new System.Collections.Generic.List<string>();

        public T ViewModel { get; private set; }

        /// <summary>
        /// The container that fragment views of the navigation go into while this activity is on
        /// top; 0 leaves the choice to AppNavigation.FragmentContainerId.
        /// </summary>
        public int FragmentContainerId { get; set; }

        /// <summary>
        /// While false, back (key and toolbar arrow) is ignored.
        /// </summary>
        protected bool BackButtonEnabled { get; set; } = true;

        private static AppNavigation Navigation => Resolver.Resolve<INavigation>() as AppNavigation;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var navigation = Navigation;
            navigation?.ActivityCreated(this);

            ViewModel = Resolver.Resolve<T>();
            ViewModel.PropertyChanged += KeepRaisedBeforeStart;
            if (navigation != null)
            {
                navigation.InitViewModel(ViewModel, Intent?.Extras);
            }
            else
            {
                ViewModel.InitWithPayload(System.Guid.Empty);
            }
        }

        /// <summary>
        /// The first start comes after the subclass's OnCreate has built its views, so the
        /// property handler and OnLoaded find them; the changes the view model raised before (in
        /// InitWithPayload) are handed to the handler then, once each.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            if (!_isLoaded)
            {
                _isLoaded = true;
                ViewModel.PropertyChanged -= KeepRaisedBeforeStart;
                ViewModel.PropertyChanged += ViewModel_PropertyChanged;
                foreach (var name in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(_raisedBeforeStart)))
                {
                    ViewModel_PropertyChanged(ViewModel, new PropertyChangedEventArgs(name));
                }
                ViewModel.OnLoaded();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel.OnActivated();
        }

        protected override void OnPause()
        {
            base.OnPause();
            ViewModel.OnPaused();
        }

        protected override void OnDestroy()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            Navigation?.ActivityDestroyed(this);
            base.OnDestroy();
        }

        /// <summary>
        /// The fragment in the container handles back first (FragmentBase.OnBackPressed); otherwise
        /// the back stack is popped or the activity finishes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!BackButtonEnabled)
            {
                return;
            }

            if (SupportFragmentManager.FindFragmentById(FragmentContainerId) is FragmentBase fragment && fragment.OnBackPressed())
            {
                return;
            }

            base.OnBackPressed();
        }

        /// <summary>
        /// The toolbar's up arrow acts as back.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Shows or hides the toolbar's up arrow and lets back through or not.
        /// </summary>
        protected void EnableBackButton(bool enabled = true)
        {
            BackButtonEnabled = enabled;
            SupportActionBar?.SetDisplayHomeAsUpEnabled(enabled);
        }

        private void KeepRaisedBeforeStart(object sender, PropertyChangedEventArgs e) => _raisedBeforeStart.Add(e.PropertyName);

        protected virtual void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }
}
