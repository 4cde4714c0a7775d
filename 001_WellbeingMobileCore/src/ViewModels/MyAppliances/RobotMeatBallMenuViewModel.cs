/*
 * Drives an action menu for one robot appliance, which the state service looks up by an id passed
 * in a navigation payload. InitWithPayload must run first: it loads the appliance, seeds the mute
 * and language values, and subscribes to the appliance's property changes. OnActivated fetches the
 * appliance again and moves that subscription to the instance it gets back. The handler then
 * copies IsMute, CurrentLanguage and ShowCherry into this menu's own properties. Each command
 * returns at once when no appliance is loaded; most build an ApplianceIdPayload and open a detail
 * screen on the back stack with the menu hidden. Removal asks for confirmation, deletes the
 * appliance through the cloud service, refreshes the appliance list and returns home.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using MvvmMobile.Core.Common;
using MvvmMobile.Core.Mvvm.Api;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud;
using WellbeingMobile.Core.Models.Common;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using WellbeingMobile.Core.ViewModels.ApplianceControl;
using WellbeingMobile.Core.ViewModels.FloorPlanner;
using StringKey = WellbeingMobile.Core.Models.StringKey;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public class RobotMeatBallMenuViewModel : WellbeingBaseViewModel, IRobotMeatBallMenuViewModel
    {
        private readonly IWellbeingNavigation _navigation;
        private readonly IApplianceStateService _applianceStateService;
        private readonly ISharedServices _sharedServices;
        private readonly IAppDataService _appDataService;
        private readonly IPlatformService _platformService;
        private readonly ICloudDomainManagerService _cloudDomainManagerService;
        /// <summary>
        /// The loaded robot instance. The PropertyChanged handler is attached to whichever instance
        /// this field currently holds, and is detached from the old one before the field is
        /// replaced.
        /// </summary>
        private IRobotViewModel _appliance;
        private string _currentRobotLanguage;
        private bool _isRobotMute;
        private bool _showCherry;

        public IRobotViewModel Appliance
        {
            get => _appliance;
            set
            {
                _appliance = value;
                NotifyPropertyChanged(nameof(Appliance));
            }
        }

        /// <summary>
        /// Computed on each read. It asks the shared web shop command whether it can run with the
        /// same device-info parameter that ExecuteWebShopCommand later passes. The result is false
        /// when the shared services or the command are null, and the PNC id is null when no
        /// appliance is loaded.
        /// </summary>
        public bool WebShopLinkEnabled => _sharedServices?.WebShopCommand?.CanExecute(new WebShopService.WebShopParameter { UrlType = WebShopUrlType.DeviceInfo, PncId = Appliance?.ItemId.ToString() }) ?? false;

        public string CurrentRobotLanguage
        {
            get => _currentRobotLanguage;
            set
            {
                // Notifies only on a real change, so a handler call that carries the same language
                // text raises no event.
                if (value != _currentRobotLanguage)
                {
                    _currentRobotLanguage = value;
                    NotifyPropertyChanged(nameof(CurrentRobotLanguage));
                }
            }
        }

        public bool IsRobotMute
        {
            get => _isRobotMute;
            set
            {
                // The same rule applies here: an IsMute event that repeats the current value does
                // not notify the view.
                if (value != _isRobotMute)
                {
                    _isRobotMute = value;
                    NotifyPropertyChanged(nameof(IsRobotMute));
                }
            }
        }

        public bool ShowCherry
        {
            get => _showCherry;
            // Only OnActivated and the appliance handler set this value, so it stays false until
            // the first activation.
            private set
            {
                if (_showCherry != value)
                {
                    _showCherry = value;
                    NotifyPropertyChanged(nameof(ShowCherry));
                }
            }
        }

        public RelayCommand ShowProductInformationCommand { get; }
        public RelayCommand RenameProductCommand { get; }
        public RelayCommand ShowUserManualCommand { get; }
        public RelayCommand ShowNotificationsCommand { get; }
        public RelayCommand RemoveProductCommand { get; }
        public RelayCommand WebShopCommand { get; }
        public RelayCommand ShowRobotLanguageCommand { get; }
        public RelayCommand ShowMapsCommand { get; }
        public RelayCommandAsync<bool> SetMuteCommand { get; }
        public RelayCommand CancelCommand { get; }

        public RobotMeatBallMenuViewModel(IWellbeingNavigation navigation, IApplianceStateService applianceStateService, IPlatformService platformService, ICloudDomainManagerService cloudDomainManagerService, IAppDataService appDataService, ISharedServices sharedServices)
            : base(navigation)
        {
            this.FriendlyName = "RVC Meat Ball Menu";

            _navigation = navigation;
            _applianceStateService = applianceStateService;
            _sharedServices = sharedServices;
            _appDataService = appDataService;
            _platformService = platformService;
            _cloudDomainManagerService = cloudDomainManagerService;

            ShowProductInformationCommand = new RelayCommand(ExecuteShowProductInformationCommand);
            RenameProductCommand = new RelayCommand(ExecuteRenameProductCommand);
            ShowUserManualCommand = new RelayCommand(ExecuteShowUserManualCommand);
            ShowNotificationsCommand = new RelayCommand(ExecuteShowNotificationsCommand);
            RemoveProductCommand = new RelayCommand(ExecuteRemoveProductCommand);
            WebShopCommand = new RelayCommand(ExecuteWebShopCommand);
            ShowRobotLanguageCommand = new RelayCommand(ExecuteShowRobotLanguageCommand);
            ShowMapsCommand = new RelayCommand(ExecuteShowMapsCommand);
            SetMuteCommand = new RelayCommandAsync<bool>(ExecuteSetMuteCommand);
            // Back navigation needs no appliance, so unlike the other commands this one has no
            // guard.
            CancelCommand = new RelayCommand(() => { navigation?.NavigateBack(); });
        }

        public override void InitWithPayload(System.Guid payloadId)
        {
            // The base class runs first so that LoadPayload can resolve the payload id.
            base.InitWithPayload(payloadId);

            ApplianceIdPayload payload = LoadPayload<ApplianceIdPayload>(payloadId);
            if (payload == null)
            {
                // when navigating back from web shop, don't have access to the payload
                return;
            }

            // Returns the instance the state service holds for this id, typed as a robot view
            // model.
            Appliance = _applianceStateService.GetAppliance<IRobotViewModel>(payload.ApplianceID);

            // Sanity check
            if (Appliance == null)
            {
                // This can mean either the appliance has been deleted or the appliance state hasn't been loaded yet.
                // Bail out.
                return;
            }
            else
            {
                // Seeds the values from the current state, because the handler only reports later
                // changes.
                IsRobotMute = Appliance.IsMute;
                UpdateCurrentLanguage();

                // Removing before adding keeps a single subscription if InitWithPayload runs twice
                // for the same instance. In C#, removing a handler that was never attached does
                // nothing.
                Appliance.PropertyChanged -= Appliance_PropertyChanged;
                Appliance.PropertyChanged += Appliance_PropertyChanged;
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // With no appliance loaded there is no id to look up again, so activation leaves
            // everything as it is.
            if (Appliance?.ItemId == null)
            {
                return;
            }

            // Fetches the current instance again, since the state service may have replaced it
            // while another screen was shown. The handler moves from the earlier instance to the
            // current one, so live updates follow the instance the state service now holds.
            Appliance.PropertyChanged -= Appliance_PropertyChanged;
            Appliance = _applianceStateService.GetAppliance<IRobotViewModel>(Appliance.ItemId);
            if (Appliance != null)
            {
                // Removing first again avoids a double subscription when the state service returns
                // the same instance.
                Appliance.PropertyChanged -= Appliance_PropertyChanged;
                Appliance.PropertyChanged += Appliance_PropertyChanged;
            }
            // Falls back to false when the lookup finds no appliance, for example after the
            // appliance has been deleted.
            ShowCherry = Appliance?.ShowCherry ?? false;
        }

        /// <summary>
        /// Reads values from the Appliance field rather than from sender, and ignores every
        /// property name other than the three checked here.
        /// </summary>
        private void Appliance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Appliance.IsMute))
            {
                IsRobotMute = Appliance.IsMute;
            } else if (e.PropertyName == nameof(Appliance.CurrentLanguage))
            {
                UpdateCurrentLanguage();
            } else if (e.PropertyName == nameof(Appliance.ShowCherry))
            {
                ShowCherry = Appliance.ShowCherry;
            }
        }

        private void ExecuteShowProductInformationCommand()
        {
            if (Appliance == null)
            {
                return;
            }

            // The id, model type and view model interface type are copied into the payload. The
            // rename, notifications, language and maps commands build the same payload for their
            // own target screens.
            var payload = new ApplianceIdPayload
            {
                ApplianceID = Appliance.ItemId,
                ModelType = Appliance.ModelType,
                ViewModelInterfaceType = Appliance.ViewModelInterfaceType
            };

            // addToBackStack keeps this menu to return to, and hideMenu hides the menu on the
            // opened screen.
            _navigation?.NavigateTo<IMyApplianceProductInfoViewModel>(payload, addToBackStack: true, hideMenu: true);
        }

        private void ExecuteRenameProductCommand()
        {
            if (Appliance == null)
            {
                return;
            }

            var payload = new ApplianceIdPayload
            {
                ApplianceID = Appliance.ItemId,
                ModelType = Appliance.ModelType,
                ViewModelInterfaceType = Appliance.ViewModelInterfaceType
            };

            _navigation?.NavigateTo<IMyApplianceRenameProductViewModel>(payload, addToBackStack: true, hideMenu: true);
        }

        private void ExecuteShowUserManualCommand()
        {
            if (Appliance == null)
            {
                return;
            }

            // Passes only the appliance id; nothing happens if the shared command is null.
            _sharedServices.UserManualCommand?.Execute(Appliance.ItemId);
        }

        private void ExecuteShowNotificationsCommand()
        {
            if (Appliance == null)
            {
                return;
            }

            var payload = new ApplianceIdPayload
            {
                ApplianceID = Appliance.ItemId,
                ModelType = Appliance.ModelType,
                ViewModelInterfaceType = Appliance.ViewModelInterfaceType
            };
            _navigation?.NavigateTo<IMyApplianceNotificationsViewModel>(payload, addToBackStack: true, hideMenu: true);
        }

        private void ExecuteRemoveProductCommand()
        {
            if (Appliance == null)
            {
                return;
            }

            // Captures the id before the dialog opens. The delete callback then uses the appliance
            // that was shown when the user tapped, even if OnActivated replaces Appliance in the
            // meantime.
            ApplianceID ApplianceItemId = Appliance.ItemId;
            // Cancel is the positive button and has no action; only the destructive Remove button
            // runs the deletion.
            _platformService?.ShowConfirm(StringKey.RemoveApplianceWarningTitle, StringKey.RemoveApplianceWarningBody,
                PopupDialogButton.Create(PopupDialogButtonTypes.Positive, StringKey.CancelButton, null),
                PopupDialogButton.Create(PopupDialogButtonTypes.Destructive, StringKey.RemoveButton, async () =>
                {
                    ApiResponse<Empty> response = await _cloudDomainManagerService.DeleteAppliance(ApplianceItemId);
                    // Refreshes the list and navigates home only after a successful delete. On
                    // failure the user stays on this menu and sees the base class error message.
                    if (response.Success)
                    {
                        // The list is fetched again before navigating home, and silently, while
                        // the dialog callback is still running.
                        await _applianceStateService.FetchAppliances(silent: true);
                        await _navigation?.NavigateBackToHome();
                    }
                    else
                    {
                        ShowErrorMessage();
                    }
                }));
        }

        private void ExecuteWebShopCommand()
        {
            if (Appliance == null)
            {
                return;
            }
            // Uses the same parameter as WebShopLinkEnabled, so the enabled check and the action
            // agree on the URL type and the PNC id.
            _sharedServices?.WebShopCommand?.Execute(new WebShopService.WebShopParameter { UrlType = WebShopUrlType.DeviceInfo, PncId = Appliance?.ItemId.ToString() });
        }

        private void ExecuteShowRobotLanguageCommand()
        {
            if (Appliance == null)
            {
                return;
            }

            var payload = new ApplianceIdPayload
            {
                ApplianceID = Appliance.ItemId,
                ModelType = Appliance.ModelType,
                ViewModelInterfaceType = Appliance.ViewModelInterfaceType
            };
            _navigation?.NavigateTo<IMyApplianceSelectLanguageViewModel>(payload, addToBackStack: true, hideMenu: true);
        }

        private void ExecuteShowMapsCommand()
        {
            if (Appliance == null)
            {
                return;
            }

            var payload = new ApplianceIdPayload
            {
                ApplianceID = Appliance.ItemId,
                ModelType = Appliance.ModelType,
                ViewModelInterfaceType = Appliance.ViewModelInterfaceType
            };
            _navigation?.NavigateTo<IMapListViewModel>(payload, addToBackStack: true, hideMenu: true);
        }

        /// <summary>
        /// Leaves IsRobotMute unchanged. The shown mute state changes only when the appliance
        /// raises IsMute, which the handler then copies across.
        /// </summary>
        private async Task ExecuteSetMuteCommand(bool shouldBeMute)
        {
            // With a null Appliance or null command, there is no task and nothing is done.
            var task = Appliance?.SetMuteCommand?.Execute(shouldBeMute);
            if (task != null)
            {
                // Awaiting the appliance command lets RelayCommandAsync complete only after the
                // appliance's own command has finished.
                await task;
            }
        }

        private void UpdateCurrentLanguage()
        {
            // Shows "-" when no appliance is loaded or it reports no language.
            if (Appliance?.CurrentLanguage == null)
            {
                CurrentRobotLanguage = "-";
            }
            else
            {
                // The language service is resolved at call time instead of being injected.
                ILanguageService languageService = Resolver.Resolve<ILanguageService>();
                // Builds the key by appending the language's string form, so a language value X is
                // looked up as the key LanguageName_X.
                CurrentRobotLanguage = languageService.GetResourceString(StringKey.Parse($"LanguageName_{Appliance?.CurrentLanguage}"));
            }
        }
    }
}
