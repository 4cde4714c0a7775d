/*
 * Backs a context menu for one purifier appliance: it looks up the appliance from the state
 * service using the ids in an ApplianceIdPayload, then offers commands that navigate to filter,
 * product info, rename, notification and location screens, open the manual or web shop, or remove
 * the appliance. InitWithPayload must run first, because every appliance command returns early
 * while Appliance is null. Removal goes through a confirm dialog, then a cloud delete, an
 * appliance refresh and navigation home. OnActivated reloads the appliance each time the menu
 * becomes active again.
 */
using System;
using MvvmMobile.Core.Common;
using WellbeingMobile.Core.Models;
using WellbeingMobile.Core.Models.Appliances;
using WellbeingMobile.Core.Models.Cloud.Appliances;
using WellbeingMobile.Core.Navigation;
using WellbeingMobile.Core.Services;
using WellbeingMobile.Core.Services.Cloud;
using static WellbeingMobile.Core.Services.WebShopService;
using WellbeingMobile.Core.ViewModels.ApplianceControl;

namespace WellbeingMobile.Core.ViewModels.MyAppliances
{
    public class PurifierMeatBallMenuViewModel : WellbeingBaseViewModel, IPurifierMeatBallMenuViewModel
    {
        /// <summary>
        /// Used both to resolve the purifier from payload ids and to refresh the appliance list
        /// after a successful delete.
        /// </summary>
        private readonly IApplianceStateService _applianceStateService;
        private readonly ISharedServices _sharedServices;
        /// <summary>
        /// Stays null until InitWithPayload resolves an appliance, and can become null again if a
        /// later lookup fails.
        /// </summary>
        private IPurifierBase _appliance;
        private bool _filterInfoEnabled;
        private bool _webShopLinkEnabled;

        public IPurifierBase Appliance
        {
            get => _appliance;
            // Raises a change notification on every assignment, even when the same instance is set
            // again.
            set
            {
                _appliance = value;
                NotifyPropertyChanged(nameof(Appliance));
            }
        }

        public bool FilterInfoEnabled
        {
            get => _filterInfoEnabled;
            private set
            {
                _filterInfoEnabled = value;
                NotifyPropertyChanged(nameof(FilterInfoEnabled));
            }
        }

        /// <summary>
        /// Computed once in InitWithPayload; OnActivated does not recompute it when the appliance
        /// is reloaded.
        /// </summary>
        public bool WebShopLinkEnabled
        {
            get => _webShopLinkEnabled;
            private set
            {
                _webShopLinkEnabled = value;
                NotifyPropertyChanged(nameof(WebShopLinkEnabled));
            }
        }

        public RelayCommand<PurifierFilter> ShowFilterInformationCommand { get; }

        public RelayCommand ShowProductInformationCommand { get; }

        public RelayCommand RenameProductCommand { get; }

        public RelayCommand ShowUserManualCommand { get; }

        public RelayCommand ShowNotificationsCommand { get; }

        public RelayCommand ShowDeviceLocationCommand { get; }

        public RelayCommand RemoveProductCommand { get; }

        public RelayCommand WebShopCommand { get; }

        public RelayCommand CancelCommand { get; }

        /// <summary>
        /// The navigation, platform and cloud services are not stored in fields; the command
        /// lambdas below capture them as closures.
        /// </summary>
        public PurifierMeatBallMenuViewModel(
            IWellbeingNavigation navigation,
            IApplianceStateService applianceStateService,
            IPlatformService platformService,
            ICloudDomainManagerService cloudDomainManagerService,
            IAppDataService appDataService,
            ISharedServices sharedServices)
            : base(navigation)
        {
            FriendlyName = "Purifier Meat Ball Menu";
            _applianceStateService = applianceStateService;
            _sharedServices = sharedServices;

            // The filter comes from the command parameter at execution time and is passed on
            // unchanged, together with the appliance's id and model type.
            ShowFilterInformationCommand = new RelayCommand<PurifierFilter>(
                filter =>
                {
                    if (Appliance == null)
                    {
                        return;
                    }

                    var payload = new MyApplianceFilterInfoPayload
                    {
                        ApplianceID = Appliance.ItemId,
                        ModelType = Appliance.ModelType,
                        Filter = filter
                    };
                    navigation?.NavigateTo<IMyApplianceFilterInfoViewModel>(payload);
                });

            ShowProductInformationCommand = new RelayCommand(
                () =>
                {
                    if (Appliance == null)
                    {
                        return;
                    }

                    // The product info, rename, notification and location commands each build this
                    // same three-field payload and differ only in the target view model.
                    var payload = new ApplianceIdPayload
                    {
                        ApplianceID = Appliance.ItemId,
                        ModelType = Appliance.ModelType,
                        ViewModelInterfaceType = Appliance.ViewModelInterfaceType
                    };
                    navigation?.NavigateTo<IMyApplianceProductInfoViewModel>(payload);
                });

            RenameProductCommand = new RelayCommand(
                () =>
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
                    navigation?.NavigateTo<IMyApplianceRenameProductViewModel>(payload);
                });

            ShowUserManualCommand = new RelayCommand(
                () =>
                {
                    if (Appliance == null)
                    {
                        return;
                    }

                    // Nothing navigates here; the shared command receives the raw ItemId, and
                    // nothing happens if that command is not set.
                    _sharedServices.UserManualCommand?.Execute(Appliance.ItemId);
                });

            ShowNotificationsCommand = new RelayCommand(
                () =>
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
                    navigation?.NavigateTo<IMyApplianceNotificationsViewModel>(payload);
                });

            ShowDeviceLocationCommand = new RelayCommand(() =>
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
                navigation?.NavigateTo<IMyApplianceLocationViewModel>(payload);
            });

            // The dialog opens even without an appliance; the null check only runs inside the
            // Remove button's callback.
            RemoveProductCommand = new RelayCommand(() =>
            {
                platformService?.ShowConfirm(
                    StringKey.RemoveApplianceWarningTitle,
                    StringKey.RemoveApplianceWarningBody,
                    PopupDialogButton.Create(PopupDialogButtonTypes.Positive, StringKey.CancelButton),
                    PopupDialogButton.Create(
                        PopupDialogButtonTypes.Destructive,
                        StringKey.RemoveButton,
                        async () =>
                        {
                            // Checked again when the button is pressed, since Appliance may have
                            // changed while the dialog was open.
                            if (Appliance == null)
                            {
                                return;
                            }

                            var response = await cloudDomainManagerService.DeleteAppliance(Appliance.ItemId);

                            // On success the appliance list is fetched again before going home, so
                            // the refresh finishes before the navigation starts. On failure the
                            // menu stays open and only an error message is shown.
                            if (response.Success)
                            {
                                await _applianceStateService.FetchAppliances(false, false);
                                await navigation.NavigateBackToHome();
                            }
                            else
                            {
                                ShowErrorMessage();
                            }
                        }));
            });

            WebShopCommand = new RelayCommand(
                () =>
                {
                    // Uses the flag stored during initialization instead of calling CanExecute
                    // again, so a disabled link does nothing even if the command is still bound.
                    if (Appliance == null || !WebShopLinkEnabled)
                    {
                        return;
                    }

                    _sharedServices
                        ?.WebShopCommand
                        ?.Execute(new WebShopParameter { UrlType = WebShopUrlType.DeviceInfo, PncId = Appliance?.ItemId.ToString() });
                });

            // Works without a loaded appliance, so the menu can always be dismissed.
            CancelCommand = new RelayCommand(
                () => { navigation?.NavigateBack(); });
        }

        public override void InitWithPayload(Guid payloadId)
        {
            base.InitWithPayload(payloadId);
            
            // If no payload is found for the id, both Appliance and WebShopLinkEnabled keep their
            // previous values.
            var appliancePayload = LoadPayload<ApplianceIdPayload>(payloadId);

            if (appliancePayload == null)
            {
                return;
            }

            // The lookup can return null; the commands then do nothing, and the web shop check
            // below runs with a null PncId.
            Appliance = _applianceStateService.GetPurifierAppliance(appliancePayload.ViewModelInterfaceType, appliancePayload.ApplianceID);

            // Evaluates to false when the shared services or their web shop command are missing,
            // so the link is disabled by default.
            WebShopLinkEnabled = _sharedServices?.WebShopCommand?.CanExecute(
                new WebShopParameter { UrlType = WebShopUrlType.DeviceInfo, PncId = Appliance?.ItemId.ToString() }) ?? false;
        }

        public override void OnActivated()
        {
            base.OnActivated();

            // Also true when Appliance itself is null, so activation before a successful init does
            // nothing.
            if (Appliance?.ItemId == null)
            {
                return;
            }

            // Replaces the instance with whatever the state service currently holds, for example
            // after returning from the rename screen.
            Appliance = _applianceStateService.GetPurifierAppliance(Appliance.ViewModelInterfaceType, Appliance.ItemId);
        }
    }
}
