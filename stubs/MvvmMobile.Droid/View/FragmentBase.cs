// Stands in for MvvmMobile's Android fragment bases: a fragment that shows a view model.
using System.ComponentModel;
using System.Linq;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using MvvmMobile.Droid.Navigation;

namespace MvvmMobile.Droid.View
{
    public class FragmentBase : Fragment
    {
        /// <summary>
        /// Asked by ActivityBase when back is pressed while this fragment is in its container;
        /// true means handled, so the activity does nothing more.
        /// </summary>
        public virtual bool OnBackPressed()
        {
            return false;
        }
    }

    /// <summary>
    /// Resolves T and hands it the payload and callback from the fragment arguments that the
    /// navigation wrote. The view model gets OnLoaded once the fragment is created,
    /// OnActivated on each resume and OnPaused on each pause.
    /// </summary>
    public class FragmentBase<T> : FragmentBase where T : class, IBaseViewModel
    {
        private bool _isLoaded;
        private readonly System.Collections.Generic.List<string> _raisedBeforeStart = new System.Collections.Generic.List<string>();

        public T ViewModel { get; private set; }

        protected AppCompatActivity ParentActivity => Activity as AppCompatActivity;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ViewModel = Resolver.Resolve<T>();
            ViewModel.PropertyChanged += KeepRaisedBeforeStart;
            if (Resolver.Resolve<INavigation>() is AppNavigation navigation)
            {
                navigation.InitViewModel(ViewModel, Arguments);
            }
            else
            {
                ViewModel.InitWithPayload(System.Guid.Empty);
            }
            ViewModel.OnLoaded();
        }

        /// <summary>
        /// The first start comes after OnCreateView/OnViewCreated, so the property handler finds
        /// the views; the changes the view model raised before (in InitWithPayload and OnLoaded,
        /// which run on create) are handed to the handler then, once each.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            if (!_isLoaded)
            {
                _isLoaded = true;
                ViewModel.PropertyChanged -= KeepRaisedBeforeStart;
                ViewModel.PropertyChanged += ViewModel_PropertyChanged;
                foreach (var name in _raisedBeforeStart.Distinct().ToList())
                {
                    ViewModel_PropertyChanged(ViewModel, new PropertyChangedEventArgs(name));
                }
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel.OnActivated();
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel.OnPaused();
        }

        public override void OnDestroy()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            base.OnDestroy();
        }

        protected virtual void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void KeepRaisedBeforeStart(object sender, PropertyChangedEventArgs e) => _raisedBeforeStart.Add(e.PropertyName);
    }
}
