/*
 * Shows a bottom sheet listing the robot's power modes in a vertical list and sends the picked
 * mode to the robot view model. NewInstance builds the fragment and subscribes it to the view
 * model's property changes, and OnDestroy removes that subscription. Refresh feeds the adapter
 * with the mode items, the selected zone clean's ordered zones, the current mode, the zone
 * selection flag and the power-level flag. It runs after setup, after each pick, and whenever
 * PowerMode changes while the view exists.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using AndroidX.RecyclerView.Widget;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Droid.Code.Common.Services;
using WellbeingMobile.Droid.Code.Common.UI;
using WellbeingMobile.Droid.Code.UI.Task;
using Exception = System.Exception;
using Timer = System.Timers.Timer;
using Thread = System.Threading.Thread;

namespace WellbeingMobile.Droid.Code.UI.ApplianceControl
{
    public class RobotModesBottomSheet : CustomBottomSheet
    {
        /// <summary>
        /// Set after SetupUI in OnViewCreated and cleared in OnDestroyView, so property changes
        /// that arrive while there is no view never touch the adapter.
        /// </summary>
        private bool isViewCreated;
        private IRobotViewModel ViewModel;

        private EditTaskRobotModeAdapter _adapter;

        public LanguageService LanguageService => (LanguageService)Resolver.Resolve<ILanguageService>();

        /// <summary>
        /// Instance method: it creates and returns a new fragment rather than setting up this one.
        /// The subscription made here is undone only in the returned fragment's OnDestroy.
        /// </summary>
        public RobotModesBottomSheet NewInstance(IRobotViewModel viewModel)
        {
            var fragment = new RobotModesBottomSheet();
            fragment.ViewModel = viewModel;
            viewModel.PropertyChanged += fragment.ViewModel_PropertyChanged;

            return fragment;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.bottom_sheet_robot_modes, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            SetupUI();
            isViewCreated = true;
        }

        public override void OnDestroyView()
        {
            isViewCreated = false;
            base.OnDestroyView();
        }
        
        protected void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
            // Adapter updates are marshalled onto the UI thread. If the fragment is detached,
            // Activity is null and the change is dropped.
            Activity?.RunOnUiThread(() =>
            {
                if (ViewModel != null)
                {
                    if (isViewCreated)
                    {
                        switch (e.PropertyName)
                        {
                            // Only PowerMode triggers a refresh; changes to any other property are
                            // ignored.
                            case nameof(IRobotViewModel.PowerMode):
                                Refresh();
                                break;
                        }
                    }
                }
            });
        }
        
        void SetupUI() 
        {
            View.FindViewById<TextView>(Resource.Id.tv_title).Text = LanguageService.GetResourceString(StringKey.RemoteModeTitle);
            var recycler = View.FindViewById<RecyclerView>(Resource.Id.recycler_modes);
            LinearLayoutManager layoutManager = new LinearLayoutManager(Activity) { Orientation = LinearLayoutManager.Vertical };
            _adapter = new EditTaskRobotModeAdapter(EditTaskRobotModeAdapter.Screen.RemoteControl, ModeSelected);
            recycler?.SetLayoutManager(layoutManager);
            recycler?.SetAdapter(_adapter);

            Refresh();
        }
        
        void Refresh()
        {
            // _adapter is null until SetupUI has run, so any Refresh before that does nothing.
            if (ViewModel == null) {
                return;
            }
            _adapter?.Update(ViewModel.PowerModeItems, ViewModel.SelectedZoneClean?.OrderedZones, ViewModel.PowerMode, ViewModel.CleanZonesSelected, ViewModel.HasPowerLevels);
        }
    
        void ModeSelected(RobotModeItem item)
        {
            // The immediate Refresh redraws with whatever the view model holds once Execute
            // returns. A later PowerMode change refreshes the list again through the property
            // handler.
            ViewModel?.SetPowerModeCommand?.Execute(item.Mode);
            Refresh();
        }
        

    }
}
