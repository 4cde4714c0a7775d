/*
 * Shows the Tasks tab: a list of the view model's tasks, a switch that enables or disables them
 * all, an add button and an empty-state panel. SetUpUI looks up the views during OnViewCreated,
 * and only after that does ViewModel_PropertyChanged react to "TasksEnabled" and "Tasks" changes.
 * A non-empty task list gets a fresh AllTasksAdapter whose row taps go to EditTask. An empty list
 * clears any existing adapter and picks the empty-state text according to whether adding a task is
 * allowed.
 */
using Android.OS;
using Android.Views;
using System.ComponentModel;
using Google.Android.Material.FloatingActionButton;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Core.ViewModels.Tasks;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using System.Linq;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.ViewModels;

namespace WellbeingMobile.Droid.Code.UI.Task
{
    public class AllTasksFragment : WellbeingFragmentBase<IWellbeingBaseViewModel, ITasksViewModel>
    {
        /// <summary>
        /// Set only once SetUpUI has looked up the views, so property-change handling never touches
        /// unassigned fields.
        /// </summary>
        private bool isViewCreated = false;
        private TextView _lblNoApplianceTitle;
        private TextView _lblNoApplianceDescription;
        private View _layoutNoTasks;
        private AndroidX.RecyclerView.Widget.RecyclerView _recyclerView;
        private LinearLayoutManager _linearLayoutManager;
        private AllTasksAdapter _adapter;

        private FloatingActionButton _fabAddTask;
        private Switch _switchEnabled;
        private View _layoutEnabled;

        public static AllTasksFragment GetInstance() => new AllTasksFragment();

        /// <summary>
        /// Highlights the Tasks entry in the bottom navigation; when the parent is not a
        /// BottomNavigationActivity, the cast gives null and nothing happens.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            (ParentActivity as BottomNavigationActivity)?.SetActiveMenuIcon(BottomNavigationActivity.MenuItem.Tasks);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return inflater.Inflate(Resource.Layout.fragment_tasks, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetUpUI();

            isViewCreated = true;
        }

        protected override void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            // Changes that arrive before OnViewCreated are dropped; SetUpUI still reads the switch
            // state once, but the task list waits for the next "Tasks" change.
            if (ViewModel is null || !isViewCreated)
                return;

            if (e.PropertyName == "TasksEnabled")
            {
                // Setting Checked in code doesn't raise Click, so this update doesn't echo back
                // into SetAllTasksEnabledCommand.
                _switchEnabled.Checked = ViewModel.TasksEnabled;
            }

            if (e.PropertyName == "Tasks")
            {
                if (ViewModel?.Tasks is null)
                    return;

                if (ViewModel.Tasks.Any())
                {
                    _layoutNoTasks.Visibility = ViewStates.Gone;
                    _fabAddTask.Visibility = ViewStates.Visible;
                    _layoutEnabled.Visibility = ViewStates.Visible;

                    // Each non-empty update builds a new adapter instead of calling Reload.
                    DisplayTasks();
                }
                else
                {
                    // The existing adapter, if there is one, is given the empty list so that rows
                    // from an earlier non-empty list disappear.
                    _adapter?.Reload(ViewModel.Tasks);

                    _layoutNoTasks.Visibility = ViewStates.Visible;
                    _layoutEnabled.Visibility = ViewStates.Gone;
                    // AddTaskCommandEnabled decides which empty state shows: "no ongoing tasks"
                    // with the add button, or "no devices" with the button hidden.
                    if (ViewModel.AddTaskCommandEnabled)
                    {
                        _lblNoApplianceTitle.Text = LanguageService.GetResourceString(StringKey.TasksNoOngoingTasks);
                        _lblNoApplianceDescription.Text = "";
                        _fabAddTask.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        _lblNoApplianceTitle.Text = LanguageService.GetResourceString(StringKey.TasksNoDevicesHeader);
                        _lblNoApplianceDescription.Text = LanguageService.GetResourceString(StringKey.TasksNoDevicesBody);
                        _fabAddTask.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        private void SetUpUI()
        {
            // Set text
            View.FindViewById<TextView>(Resource.Id.tasksDescription).Text = LanguageService.GetResourceString(StringKey.TaskNameGeneric);

            // Tasks enabled
            _layoutEnabled = View.FindViewById<View>(Resource.Id.layoutEnabled);
            _switchEnabled = View.FindViewById<Switch>(Resource.Id.switchEnabled);
            _switchEnabled.Checked = ViewModel?.TasksEnabled == true;
            // Click fires after the switch has toggled, so Checked already holds the state the
            // user chose.
            _switchEnabled.Click += (sender, e) => ViewModel?.SetAllTasksEnabledCommand?.Execute(_switchEnabled.Checked);

            // Set text
            View.FindViewById<TextView>(Resource.Id.lblTitle).Text = LanguageService.GetResourceString(StringKey.TasksTitle);

            // Container when no task
            _lblNoApplianceTitle = View.FindViewById<TextView>(Resource.Id.lblNoApplianceTitle);
            _lblNoApplianceDescription = View.FindViewById<TextView>(Resource.Id.lblNoApplianceDescription);

            // Use this to add a task
            _fabAddTask = View.FindViewById<FloatingActionButton>(Resource.Id.fabAddTask);
            _fabAddTask.Click += (sender, e) =>
            {
                // The button stays tappable but does nothing while adding tasks is disabled.
                if (!ViewModel.AddTaskCommandEnabled)
                    return;

                ViewModel.AddTaskCommand.Execute();
            };

            _layoutNoTasks = View.FindViewById<View>(Resource.Id.layoutNoTasks);

            _recyclerView = View.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.recyclerView);
            // The list has no adapter until the first non-empty "Tasks" change calls DisplayTasks.
            _linearLayoutManager = new LinearLayoutManager(Activity) { Orientation = RecyclerView.Vertical };
            _recyclerView.NestedScrollingEnabled = false;
            _recyclerView.SetLayoutManager(_linearLayoutManager);
            _recyclerView.HasFixedSize = true;
        }

        private void DisplayTasks()
        {
            _adapter = new AllTasksAdapter(ViewModel.Tasks, EditTask);
            _recyclerView?.SetAdapter(_adapter);
        }

        private void EditTask(ITaskViewModel item)
        {
            // Taps are ignored while EditTaskCommandEnabled is false; otherwise the tapped row's
            // task is passed to EditTaskCommand.
            if (!ViewModel.EditTaskCommandEnabled)
                return;

            ViewModel?.EditTaskCommand?.Execute(item);
        }
    }
}
