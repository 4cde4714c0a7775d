/*
 * Backs the home screen: it builds a display list of appliance view models taken from
 * IApplianceStateService, greets the user by time of day, and sends a tapped tile to a purifier or
 * robot detail screen. OnLoaded does the first load and then subscribes to AppliancesChanged and
 * CleanUpRequested. LoadAppliances builds a new list and replaces Items in one assignment;
 * AppliancesChanged and RefreshAppliances both lead there. OnActivated retries a cloud fetch while
 * the list is empty, and Dispose, reached through CleanUpRequested, detaches from appliance
 * changes and empties the list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Common.UI;
using WellbeingMobile.Core.Common.ViewModels;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Analytics.Abstractions;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.Home
{
    public class HomeViewModel : WellbeingBaseViewModel, IHomeViewModel
    {
        private readonly ILanguageService _languageService;
        private readonly IAppDataService _appDataService;
        private readonly IApplianceStateService _applianceStateService;
        private readonly ISharedServices _sharedServices;
        private readonly IAnalyticsService _analyticsService;
        private readonly ILoggerService _loggerService;

        /// <summary>
        /// Backing list for Items; each load replaces it with a new instance instead of editing it
        /// in place.
        /// </summary>
        private IMvvmList _items;

        private bool _hasCloudIssue;
        private bool _isRefreshingAppliances;

        public HomeViewModel(
            IWellbeingNavigation navigation,
            ILanguageService languageService,
            IAppDataService appDataService,
            IApplianceStateService applianceStateService,
            ISharedServices sharedServices,
            IAnalyticsService analyticsService,
            ILoggerService loggerService)
            : base(navigation)
        {
            FriendlyName = "Home";

            _languageService = languageService;
            _appDataService = appDataService;
            _applianceStateService = applianceStateService;
            _sharedServices = sharedServices;
            _analyticsService = analyticsService;
            _loggerService = loggerService;
            // The command's can-execute check and NavigateToDetails share CanNavigateToDetails, so
            // a tile is tappable only in the states that method accepts.
            ViewDetailsCommand = new RelayCommand<IApplianceBase>(NavigateToDetails, CanNavigateToDetails);
            _items = new MvvmList();
        }

        public override async void OnLoaded()
        {
            base.OnLoaded();
            // Awaited before subscribing, so an AppliancesChanged raised during this first load
            // does not start a second one.
            await LoadAppliances(true).ConfigureAwait(true);
            // Removing before adding keeps exactly one subscription per handler when OnLoaded runs
            // again on the same instance.
            _applianceStateService.AppliancesChanged -= AppliancesChanged;
            _applianceStateService.AppliancesChanged += AppliancesChanged;
            _sharedServices.CleanUpRequested -= CleanUpRequested;
            _sharedServices.CleanUpRequested += CleanUpRequested;

            // DateTime.MinValue means no pending measurement; resetting it after tracking reports
            // the login-to-home time only once per login.
            if (_appDataService.LoginTimeStamp != DateTime.MinValue)
            {
                _analyticsService?.TrackTimestamp("LOGIN", "Time from login to home screen", DateTime.Now.Subtract(_appDataService.LoginTimeStamp));
                _appDataService.LoginTimeStamp = DateTime.MinValue;
            }
        }

        public override async void OnActivated()
        {
            base.OnActivated();
            NotifyPropertyChanged(nameof(Heading));

            // If we have no items present BUT we are logged in, then something happened. 
            // Most likely the first fetch, didnt give us the appliances. Lets retry.
            if (!Items.Any())
            {
                _loggerService?.LogError($"{nameof(HomeViewModel)}.{nameof(OnActivated)}: Has no appliances -> REFRESH");
                _applianceStateService.AppliancesChanged -= AppliancesChanged;
                _applianceStateService.AppliancesChanged += AppliancesChanged;

                // The result is only logged; the list is expected to fill through the
                // AppliancesChanged handler attached just above, which calls
                // LoadAppliances(false).
                bool success = await _applianceStateService.FetchAppliances(true);
                if (!success)
                {
                    _loggerService?.LogError($"{nameof(HomeViewModel)}.{nameof(OnActivated)}: Encountered cloud issue");
                }

                // The one-second wait gives that handler time to rebuild Items before the check
                // below; it only delays the diagnostic log.
                await Task.Delay(1000);

                if (!Items.Any())
                {
                    _loggerService?.LogError($"{nameof(HomeViewModel)}.{nameof(OnActivated)}: After refresh STILL has no appliances");
                }
            }
            else
            {
                // IT IS IMPORTANT THAT WE DO NOT ACCESS Items HERE. Items WILL CHANGE WHEN REFRESHING APPLIANCES.
                foreach (IRobotViewModel appliance in _applianceStateService?.GetAppliances<IRobotViewModel>()?.ToList())
                {
                    // Robots come from the service, not from Items, and ToList copies them before
                    // the awaits in this loop.
                    await appliance?.GetInteractiveMaps();
                }
            }
        }

        public string Heading
        {
            get
            {
                // Hour ranges: 0–4 Hi, 5–11 morning, 12–17 afternoon, 18–23 evening; at 17:59 Hour
                // is 17, giving afternoon, and at 18:00 evening. The value is computed on each
                // read, which is why OnActivated raises its change notification.
                int time = DateTime.Now.Hour;
                string name = _appDataService.UserName;
                if (time >= 0 && time < 5)
                {
                    return _languageService.GetResourceString(StringKey.HiName, name);
                }
                if (time >= 5 && time < 12)
                {
                    return _languageService.GetResourceString(StringKey.GoodMorningName, name);
                }
                if (time >= 12 && time < 18)
                {
                    return _languageService.GetResourceString(StringKey.GoodAfternoonName, name);
                }

                return _languageService.GetResourceString(StringKey.GoodEveningName, name);
            }
        }

        public IMvvmList Items
        {
            get
            {
                // Recreating on null keeps Items non-null for bindings and for the Any checks in
                // OnActivated.
                if (_items == null) _items = new MvvmList();
                return _items;
            }
            private set
            {
                _items = value;
                NotifyPropertyChanged(nameof(Items));
            }
        }

        public bool ErrorFetchingAppliances
        {
            get => _hasCloudIssue;
            private set
            {
                _hasCloudIssue = value;
                NotifyPropertyChanged(nameof(ErrorFetchingAppliances));

                // if this is set to true, empty the list. We do not need to delete the actual items. We only do not want to display them.
                if (_hasCloudIssue)
                {
                    Items = new MvvmList();
                    NotifyPropertyChanged(nameof(Items));
                }
            }
        }

        public bool IsRefreshingAppliances
        {
            get => _isRefreshingAppliances;
            private set
            {
                _isRefreshingAppliances = value;
                NotifyPropertyChanged(nameof(IsRefreshingAppliances));
            }
        }

        public RelayCommand<IApplianceBase> ViewDetailsCommand { get; }

        public void Dispose()
        {
            _applianceStateService.AppliancesChanged -= AppliancesChanged;
            // Assigning a new empty list raises the Items notification, so the view drops its
            // tiles.
            Items = new MvvmList();
        }

        public async Task RefreshAppliances()
        {
            _analyticsService?.TrackEvent(Event.AppliancesRefreshed);
            // The flag is true only while LoadAppliances runs for this refresh.
            IsRefreshingAppliances = true;
            await LoadAppliances(true);
            IsRefreshingAppliances = false;
        }

        /// <summary>
        /// Passing false means this event only rebuilds Items from the service's current state and
        /// never starts a cloud fetch.
        /// </summary>
        private async void AppliancesChanged(object sender, EventArgs e)
        {
            await LoadAppliances(false).ConfigureAwait(true);
        }

        private async Task LoadAppliances(bool forceFetchAppliances)
        {
            // A fetch happens only when forced and the service holds no appliances; with
            // appliances present, even RefreshAppliances just rebuilds from cached state. On
            // failure the return skips the rebuild, and the ErrorFetchingAppliances setter has
            // already emptied Items.
            if (forceFetchAppliances && !_applianceStateService.Appliances.Any())
            {
                bool success = await _applianceStateService.FetchAppliances(true).ConfigureAwait(true);
                if (!success)
                {
                    _loggerService?.LogError($"{nameof(HomeViewModel)}.{nameof(LoadAppliances)}: Cloud returned an error.");
                    ErrorFetchingAppliances = true;
                    return;
                }
            }

            ErrorFetchingAppliances = false;

            // Tiles appear grouped in this order: A9, A5, A7, robots, then unknown appliances.
            MvvmList items = new MvvmList();
            foreach (IPureA9ViewModel item in _applianceStateService.GetAppliances<IPureA9ViewModel>())
            {
                items.Add(item);
            }

            foreach (IPureA5ViewModel item in _applianceStateService.GetAppliances<IPureA5ViewModel>())
            {
                items.Add(item);
            }

            foreach (IPureA7ViewModel item in _applianceStateService.GetAppliances<IPureA7ViewModel>())
            {
                items.Add(item);
            }

            foreach (IRobotViewModel item in _applianceStateService.GetAppliances<IRobotViewModel>())
            {
                items.Add(item);
            }

            foreach (IUnknownApplianceViewModel item in _applianceStateService.GetAppliances<IUnknownApplianceViewModel>())
            {
                items.Add(item);
            }

            // The list always ends with one extra tile: a no-device placeholder when nothing was
            // found, otherwise an add-device tile, so two purifiers give three items. Items is
            // therefore non-empty after every successful load, and the OnActivated retry only runs
            // before a load or after a cloud error.
            if (items.Count == 0)
            {
                items.Add(Resolver.Resolve<IHomeNoDeviceViewModel>());
            }
            else
            {
                items.Add(Resolver.Resolve<IHomeAddDeviceViewModel>());
            }

            Items = items;
        }

        private bool CanNavigateToDetails(IApplianceBase appliance)
        {
            if (appliance == null) return false;

            // Purifiers are navigable unless waiting for connection after onboarding or Unknown;
            // A5 and A7 also exclude UpdatingFirmware, A9 does not. A type match that fails its
            // pattern falls through to the final false.
            if (appliance.ViewModelInterfaceType == typeof(IPureA9ViewModel))
            {
                if (appliance is IPureA9ViewModel { State: not PurifierState.WaitingForConnectionAfterOnboarding and not PurifierState.Unknown }) return true;
            }

            if (appliance.ViewModelInterfaceType == typeof(IPureA5ViewModel))
            {
                if (appliance is IPureA5ViewModel { State: not PurifierState.WaitingForConnectionAfterOnboarding and not PurifierState.Unknown and not PurifierState.UpdatingFirmware }) return true;
            }

            if (appliance.ViewModelInterfaceType == typeof(IPureA7ViewModel))
            {
                if (appliance is IPureA7ViewModel { State: not PurifierState.WaitingForConnectionAfterOnboarding and not PurifierState.Unknown and not PurifierState.UpdatingFirmware }) return true;
            }

            if (appliance.ViewModelInterfaceType == typeof(IRobotViewModel))
            {
                // This tests the concrete RobotViewModel class, so any other IRobotViewModel
                // implementation is not navigable.
                if (appliance is RobotViewModel robot)
                {
                    return robot.State is not RobotState.WaitingForConnectionAfterOnboarding and not RobotState.Unknown;
                }
            }

            return false;
        }

        private void NavigateToDetails(IApplianceBase appliance)
        {
            // Rechecked so a direct call cannot open a detail screen for an appliance in a blocked
            // state.
            if (!CanNavigateToDetails(appliance)) return;

            // The payload carries id, interface type and model type, which lets one purifier
            // detail screen serve all three purifier kinds.
            ApplianceIdPayload payload = new ApplianceIdPayload() { ApplianceID = appliance.ItemId, ViewModelInterfaceType = appliance.ViewModelInterfaceType, ModelType = appliance.ModelType };
            if (appliance.ViewModelInterfaceType == typeof(IPureA9ViewModel) || appliance.ViewModelInterfaceType == typeof(IPureA5ViewModel) || appliance.ViewModelInterfaceType == typeof(IPureA7ViewModel))
            {
                Navigation?.NavigateTo<IPurifierDetailViewModel>(payload);
            }

            if (appliance.ViewModelInterfaceType == typeof(IRobotViewModel))
            {
                Navigation?.NavigateTo<IRobotDetailViewModel>(payload);
            }
        }

        /// <summary>
        /// Handles the shared clean-up request by running the same teardown as Dispose.
        /// </summary>
        private void CleanUpRequested(object sender, EventArgs e)
        {
            Dispose();
        }
    }
}
