/*
 * Fragment that lists appliances to choose from when adding a task. SetUpUI builds a vertical
 * RecyclerView once the view exists, and each change of the view model's Items replaces the
 * RecyclerView's adapter with one built from Items and AddTaskCommand. The bottom navigation menu
 * is hidden each time the fragment resumes.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using MvvmMobile.Core.Mvvm.Api;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Droid.Navigation;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Tasks;
using WellbeingMobile.Droid.Code.Common.UI;

namespace WellbeingMobile.Droid.Code.UI.Task
{
    public class AddTaskFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, IAddTaskViewModel>
    {
        #region Private members
        /// ------------------------------------------------------------
        /// <summary>
        /// Private members.
        /// </summary>
        /// ------------------------------------------------------------
        private ProgressBar _progressBar;
        private RecyclerView _wifiRecyclerView;
        private LinearLayoutManager _linearLayoutManager;
        /// <summary>
        /// Assigned only by DisplayAppliances; SetUpUI attaches whatever this field holds at the
        /// moment the view is created.
        /// </summary>
        private AddTaskAdapter _adapter;
        #endregion

        #region Overrides
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated without a parent, so the root's layout parameters are not resolved against
            // the container.
            return inflater.Inflate(Resource.Layout.fragment_task_add, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // UI setup waits for OnViewCreated because it looks up its views through View.
            SetUpUI();
        }
        #endregion

        #region Private Methods
        private void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(StringKey.AddTaskTitle));

            TextView lblInstructionText = View.FindViewById<TextView>(Resource.Id.lblInstructionText);
            lblInstructionText.Text = LanguageService.GetResourceString(StringKey.TasksSelectAppliance);

            _progressBar = View.FindViewById<ProgressBar>(Resource.Id.progressBar);
            _wifiRecyclerView = View.FindViewById<RecyclerView>(Resource.Id.wifiRecyclerView);
            _linearLayoutManager = new LinearLayoutManager(Activity)
            {
                Orientation = RecyclerView.Vertical
            };
            _wifiRecyclerView.SetLayoutManager(_linearLayoutManager);
            // Tells RecyclerView that its own size does not depend on the adapter's contents.
            _wifiRecyclerView.HasFixedSize = true;
            _wifiRecyclerView.SetAdapter(_adapter);
        }

        private void DisplayAppliances()
        {
            // Null Items is skipped. The null-conditional on the RecyclerView covers Items
            // arriving before SetUpUI; in that case the stored adapter is attached there instead.
            if (ViewModel?.Items != null)
            {
                _adapter = new AddTaskAdapter(ViewModel.Items, ViewModel.AddTaskCommand);
                _wifiRecyclerView?.SetAdapter(_adapter);
            }
        }

        /// <summary>
        /// Runs on the UI thread through the navigation's current activity, and reacts only to
        /// changes of Items.
        /// </summary>
        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AppNavigation navigation = Resolver.Resolve<INavigation>() as AppNavigation;
            AppCompatActivity activity = navigation.GetContext() as AppCompatActivity;

            activity.RunOnUiThread(() =>
            {
                if (e.PropertyName == nameof(ViewModel.Items))
                {
                    DisplayAppliances();
                }
            });
        }

        /// <summary>
        /// Runs on every resume, so the menu stays hidden after returning from another screen;
        /// nothing is hidden when the parent activity is not a BottomNavigationActivity.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            (ParentActivity as BottomNavigationActivity)?.HideBottomNavMenu();
        }
        #endregion
    }
}
