/*
 * Lists the robot cleaning modes for a task in a vertical RecyclerView and lets the user pick one.
 * The adapter receives its data only through Refresh, which passes the view model's items, zones,
 * selected mode and two capability flags. Refresh runs after setup, on an Items change and after
 * each selection.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.Tasks;

namespace WellbeingMobile.Droid.Code.UI.Task
{
    public class EditTaskRobotModeFragment : Common.UI.WellbeingFragmentBase<IWellbeingBaseViewModel, IEditTaskRobotModeViewModel>
    {
        EditTaskRobotModeAdapter _adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.fragment_edit_task_robot_mode, null);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetUpUI();
        }

        public override bool OnBackPressed()
        {
            ViewModel?.ReturnCommand?.Execute();
            return true;
        }

        protected override void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.ViewModel_PropertyChanged(sender, e);

            if (e.PropertyName == "Items")
            {
                // Refresh can run before SetUpUI: a null ViewModel returns early, and a null
                // adapter skips the update.
                Refresh();
            }
        }

        void SetUpUI()
        {
            InitCommonUIElements(LanguageService.GetResourceString(Core.Models.StringKey.RemoteModeTitle));
            var listMode = View.FindViewById<RecyclerView>(Resource.Id.listMode);
            var layoutManager = new LinearLayoutManager(Activity)
            {
                Orientation = LinearLayoutManager.Vertical
            };

            // The adapter is filled by Refresh on setup, when Items changes or when a mode
            // is picked.
            _adapter = new EditTaskRobotModeAdapter(EditTaskRobotModeAdapter.Screen.Tasks, ModeSelected);

            // The null-conditional calls let the fragment continue without a list if the layout
            // has no listMode.
            listMode?.SetLayoutManager(layoutManager);
            listMode?.SetAdapter(_adapter);
            Refresh();
        }

        void ModeSelected(RobotModeItem item)
        {
            // The choice goes to the view model first, then Refresh re-sends SelectedMode so the
            // adapter can mark the new item.
            ViewModel.SelectedMode = item.Mode;
            Refresh();
        }

        void Refresh()
        {
            if (ViewModel == null)
                return;

            _adapter?.Update(ViewModel.Items,
                ViewModel.Zones,
                ViewModel.SelectedMode,
                ViewModel.IsAdaptiveCleaningEnabled,
                ViewModel.HasPowerLevels);
        }
    }
}
