/*
 * Adapts the shared AppNavigation object to the wellbeing navigation interface. Most navigation
 * calls are forwarded to it unchanged, while this class handles switching to the FAQ tab,
 * restarting into the landing or home activity, and showing bottom sheets for appliance view
 * models. A single sheet reference is kept in _panel. ShowPanel dismisses that sheet before
 * building a new one, and every sheet from ShowRemote or ShowPanel is attached through
 * ShowFragmentSafe to the current activity. BottomNavigationActivity must be assigned from
 * outside, or NavigateToFaq does nothing.
 */
using Android.Content;
using AndroidX.AppCompat.App;
using SytavioResources.Resx;
using Google.Android.Material.BottomSheet;
using MvvmMobile.Core.Navigation;
using MvvmMobile.Core.ViewModel;
using MvvmMobile.Droid.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.ViewModels;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using WellbeingMobile.Droid.Code.UI;
using WellbeingMobile.Droid.Code.UI.ApplianceControl;
using WellbeingMobile.Droid.Code.UI.ApplianceControl.RobotHistoryNerd;
using WellbeingMobile.Droid.Code.UI.FloorPlanner;
using Xamarin.Essentials;

namespace WellbeingMobile.Droid.Code.Common.Navigation
{
    public class WellbeingNavigation : WellbeingNavigationBase, IWellbeingNavigation
    {
        private readonly AppNavigation _appNavigation;
        private readonly IApplianceStateService _applianceStateService;

        public WellbeingNavigation(INavigation anAppNavigation, IApplianceStateService applianceStateService)
        {
            // The 'as' cast yields null if the injected navigation is not an AppNavigation. Only
            // the two void NavigateBack overloads guard against that with '?.'.
            _appNavigation = anAppNavigation as AppNavigation;
            _applianceStateService = applianceStateService;
        }

        public BottomNavigationActivity BottomNavigationActivity { get; set; }

        /// <summary>
        /// Holds the most recently shown bottom sheet so DismissPanel or the next ShowPanel can
        /// close it.
        /// </summary>
        private BottomSheetDialogFragment _panel;

        public Context GetContext()
        {
            return _appNavigation.GetContext();
        }

        public Dictionary<Type, Type> GetViewMapper()
        {
            return _appNavigation.GetViewMapper();
        }

        public Task NavigateBack<T>()
            where T : IBaseViewModel
        {
            return _appNavigation.NavigateBack<T>();
        }

        public Task NavigateBack<T>(Action<Guid> callbackAction, Guid payloadId)
            where T : IBaseViewModel
        {
            return _appNavigation.NavigateBack<T>(callbackAction, payloadId);
        }

        public void NavigateTo(Type viewModelType, IPayload parameter = null, Action<Guid> callback = null, bool clearHistory = false, bool animated = true, bool transition = true)
        {
            _appNavigation.NavigateTo(viewModelType, parameter, callback, clearHistory, animated, transition);
        }

        public void NavigateTo<T>(IPayload parameter = null, Action<Guid> callback = null, bool clearHistory = false, bool animated = true, bool transition = true, bool addToBackStack = false, bool hideMenu = false)
            where T : IBaseViewModel
        {
            _appNavigation.NavigateTo<T>(parameter, callback, clearHistory, animated, transition, addToBackStack, hideMenu);
        }

        public void NavigateToSubView(Type viewModelType, IPayload parameter = null, Action<Guid> callback = null, bool clearHistory = false)
        {
            _appNavigation.NavigateToSubView(viewModelType, parameter, callback, clearHistory);
        }

        public void NavigateToSubView<T>(IPayload parameter = null, Action<Guid> callback = null, bool clearHistory = false)
    where T : IBaseViewModel
        {
            _appNavigation.NavigateToSubView<T>(parameter, callback, clearHistory);
        }

        public void NavigateBack(Action done = null, BackBehaviour behaviour = BackBehaviour.POP, bool animated = true)
        {
            _appNavigation?.NavigateBack(done, behaviour, animated);
        }

        public void NavigateBack(Action<Guid> callbackAction, Guid payloadId, Action done = null, BackBehaviour behaviour = BackBehaviour.POP, bool animated = true)
        {
            _appNavigation?.NavigateBack(callbackAction, payloadId, done, behaviour, animated);
        }

        public void NavigateToFaq(int sectionId)
        {
            //Navigate to the tab
            if (BottomNavigationActivity == null)
            {
                // Without the tab host there is no tab bar to switch, so the call is silently
                // dropped.
                return;
            }

            BottomNavigationActivity.SetCurrentTab(Tabs.FAQFragment);

            // The tab is selected first, then the section id is handed to the base implementation.
            base.NavigateToFaq(sectionId, false);
        }

        public void NavigateBackToRoot()
        {
            if (GetContext() is AppCompatActivity context)
            {
                // Already on the landing screen, so the activity is not restarted.
                if (context.GetType() == typeof(LandingActivity)) return;

                var intent = new Intent(GetContext(), typeof(LandingActivity));
                // NewTask together with ClearTask empties the task's back stack, so the landing
                // activity becomes the only screen and Back cannot return to earlier ones.
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                GetContext().StartActivity(intent);
            }
        }

        public async Task NavigateBackToHome()
        {
            //this is a little bit of a hack
            await Task.Delay(1);
            // After the yield, only an AppCompatActivity context triggers the restart; any other
            // context leaves navigation unchanged.
            if (GetContext() is AppCompatActivity context)
            {
                var intent = new Intent(GetContext(), typeof(BottomNavigationActivity));
                // Same flags as for the landing screen, so home becomes the sole activity in the
                // task.
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                GetContext().StartActivity(intent);
            }
        }

        public void ShowRemote(IApplianceBase appliance, RemoteTypes remoteType)
        {
            // Both casts are done up front. Each case uses the one matching its remote type and
            // returns quietly when the appliance lacks that interface; for example, RobotModes
            // with a purifier that is not an IRobotViewModel shows nothing. Remote types without a
            // case also do nothing.
            var purifier = appliance as IPurifierBase;
            var robot = appliance as IRobotViewModel;
            switch (remoteType)
            {
                case RemoteTypes.HimalayaModes:
                    if (purifier == null) return;

                    // ShowRemote does not dismiss an open sheet first; the reference in _panel is
                    // simply replaced.
                    _panel = new PurifierModeBottomSheet().NewInstance(purifier);
                    ShowFragmentSafe(_panel);
                    break;

                case RemoteTypes.HimalayaOptions:
                    if (purifier == null) return;
                    _panel = new PurifierSettingsBottomSheet().NewInstance(purifier);
                    ShowFragmentSafe(_panel);
                    break;

                case RemoteTypes.RobotModes:
                    if (robot == null) return;
                    _panel = new RobotModesBottomSheet().NewInstance(robot);
                    ShowFragmentSafe(_panel);
                    break;

                case RemoteTypes.RobotZones:
                    if (robot == null) return;
                    _panel = new RobotZonesBottomSheet().NewInstance(robot);
                    ShowFragmentSafe(_panel);
                    break;
            }
        }

        public void ShowPanel(PanelTypes panelType, IWellbeingBaseViewModel vm, IPayload payload)
        {
            // Runs before the type checks, so a view model of the wrong type still closes the
            // current sheet and leaves none open.
            DismissPanel();

            switch (panelType)
            {
                // Naming and renaming a map share the same sheet.
                case PanelTypes.RobotMapName:
                case PanelTypes.RobotMapRename:
                    if (vm is not IRobotMappingCompletedViewModel robotVM) return;
                    _panel = new RobotMapNameBottomSheet().NewInstance(robotVM);
                    ShowFragmentSafe(_panel);
                    break;
                case PanelTypes.RobotMapMeatball:
                    if (vm is not IFloorPlannerMapViewModel floorPlannerMapVM) return;
                    _panel = new RobotMapMeatballBottomSheet().NewInstance(floorPlannerMapVM);
                    ShowFragmentSafe(_panel);
                    break;
                case PanelTypes.RobotMapZoneCategory:
                    if (vm is not IMapZoneCategoryViewModel mapZoneCategoryVM) return;
                    // The zone view models are loaded and then activated here before the sheet
                    // receives them. The other cases pass their view model on as it is.
                    mapZoneCategoryVM.OnLoaded();
                    mapZoneCategoryVM.OnActivated();
                    _panel = new MapZoneCategoryBottomSheet().NewInstance(mapZoneCategoryVM);
                    ShowFragmentSafe(_panel);
                    break;
                case PanelTypes.RobotMapZoneName:
                    if (vm is not IMapZoneNameViewModel mapZoneNameVM) return;
                    mapZoneNameVM.OnLoaded();
                    mapZoneNameVM.OnActivated();
                    _panel = new MapZoneNameBottomSheet().NewInstance(mapZoneNameVM);
                    ShowFragmentSafe(_panel);
                    break;
                case PanelTypes.RobotMapZoneMode:
                    if (vm is not IMapZoneModeViewModel mapZoneModeVM) return;
                    mapZoneModeVM.OnLoaded();
                    mapZoneModeVM.OnActivated();
                    _panel = new MapZoneModeBottomSheet().NewInstance(mapZoneModeVM);
                    ShowFragmentSafe(_panel);
                    break;
                case PanelTypes.RobotMapZoneChange:
                    if (vm is not IMapZoneChangeViewModel mapZoneChangeVM) return;
                    mapZoneChangeVM.OnLoaded();
                    mapZoneChangeVM.OnActivated();
                    _panel = new MapZoneChangeBottomSheet().NewInstance(mapZoneChangeVM);
                    ShowFragmentSafe(_panel);
                    break;
                case PanelTypes.RobotHistoryDetails:
                    if (vm is not RobotDetailViewModel s_vm) return;
                    // If the payload is not a RobotHistoryDetailViewModel.Payload, the 'as' cast
                    // passes null to the sheet.
                    _panel = new RobotHistoryDetailBottomSheet().NewInstance(s_vm, payload as RobotHistoryDetailViewModel.Payload);
                    ShowFragmentSafe(_panel);
                    break;
                case PanelTypes.RobotHistoryNerd:
                    if (vm is not RobotDetailViewModel rd_vm) return;
                    _panel = new RobotHistoryNerdBottomSheet().NewInstance(rd_vm);
                    ShowFragmentSafe(_panel);
                    break;
            }
        }

        public void DismissPanel()
        {
            // Clearing the field after dismissing makes a second call a no-op.
            _panel?.Dismiss();
            _panel = null;
        }

        public async Task NavigateBack(Type viewModelInterfaceType)
        {
            await _appNavigation?.NavigateBack(viewModelInterfaceType);
        }

        public async Task NavigateBack(Type viewModelInterfaceType, Action<Guid> callbackAction, Guid payloadId)
        {
            await _appNavigation?.NavigateBack(viewModelInterfaceType, callbackAction, payloadId);
        }

        public void ShowRobotHistory(IRobotDetailViewModel robotDetailVM)
        {

        }

        private void ShowFragmentSafe(AndroidX.Fragment.App.Fragment fragment)
        {
            var context = GetContext() as AppCompatActivity;
            // The fragment is added without a container and with an empty tag.
            // CommitAllowingStateLoss lets the commit proceed after the activity has saved its
            // state, where Commit would throw IllegalStateException; the added sheet can then be
            // lost if that state is restored.
            var transaction = context.SupportFragmentManager.BeginTransaction();
            transaction.Add(fragment, "");
            transaction.CommitAllowingStateLoss();
        }
    }
}
